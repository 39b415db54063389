/*
 * Pairs a description with an Asset and relies on default [Serializable] field serialization,
 * while the Asset serializes its own fields.
 */
using System;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class AssetItem
    {
        private string description;
        private Asset asset;

        public AssetItem()
        {
        }

        public AssetItem(string description, Asset asset)
        {
            this.description = description;
            this.asset = asset;
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Asset Asset
        {
            get { return asset; }
            set { asset = value; }
        }

        /// <summary>
        /// Expects Asset to be set, since it reads Asset.Name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[CarouselItem: Description={0}, Asset={1}]", Description, Asset.Name);
        }
    }
}
