/*
 * Holds a full and a short application id string, both settable, and serializes them under the
 * keys "applicationId" and "shortApplicationId", which the deserialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class ApplicationIds : ISerializable
    {
        private string applicationId;
        private string shortApplicationId;

        public ApplicationIds()
        {
        }

        /// <summary>
        /// Both values are read as strings, so a null id written by GetObjectData comes back as
        /// null.
        /// </summary>
        public ApplicationIds(SerializationInfo info, StreamingContext context)
        {
            applicationId = (string)info.GetValue("applicationId", typeof(string));
            shortApplicationId = (string)info.GetValue("shortApplicationId", typeof(string));
        }

        public string ApplicationId
        {
            get { return applicationId; }
            set { applicationId = value; }
        }

        public string ShortApplicationId
        {
            get { return shortApplicationId; }
            set { shortApplicationId = value; }
        }

        /// <summary>
        /// A new field needs a matching key both here and in the deserialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("applicationId", applicationId, typeof(string));
            info.AddValue("shortApplicationId", shortApplicationId, typeof(string));
        }
    }
}
