/*
 * Named block of raw bytes tagged with an AssetType, converted on request to text or to a Unity
 * texture. Text is decoded again on every call, while the texture is built once and kept in a
 * non-serialized field. Only the bytes, name and type survive serialization, so a restored asset
 * rebuilds its texture on first use.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace TaldeVex.Domain.Model
{
    [Serializable]
    public class Asset : ISerializable
    {
        private readonly byte[] data;
        private readonly string name;
        private readonly AssetType type;
        [NonSerialized]
        private Texture2D texture;

        public Asset()
        {
        }

        public Asset(string name, AssetType type, byte[] data)
        {
            this.data = data;
            this.name = name;
            this.type = type;
        }

        public Asset(SerializationInfo info, StreamingContext context)
        {
            data = (byte[])info.GetValue("data", typeof(byte[]));
            name = (String)info.GetValue("name", typeof(String));
            // The type is stored as its int value, so reordering or renumbering the AssetType
            // members changes how saved assets read back.
            type = (AssetType)((int)info.GetValue("type", typeof(int)));
        }

        /// <summary>
        /// Only TEXT and LINK assets that have data are decoded, as UTF-8; any other type, or null
        /// data, throws ApplicationException.
        /// </summary>
        public string AsString()
        {
            if (type == AssetType.TEXT || type == AssetType.LINK)
            {
                if (data != null)
                {
                    return System.Text.Encoding.UTF8.GetString(data);
                }
            }

            throw new ApplicationException("Asset [" + this + "] cannot be converted to string.   Data=(" + data + ")");
        }

        public Texture2D AsTexture2D()
        {
            if (type == AssetType.IMAGE)
            {
                // Returns the cached texture, so repeated calls share one Texture2D instance.
                if (texture != null)
                {
                    return texture;
                }

                // Null data or an empty name gives null instead of a texture, and nothing is
                // cached.
                if (data == null || string.IsNullOrEmpty(name))
                {
                    return null;
                }

                // 4x4 is only a starting size; LoadImage replaces it with the decoded image's
                // size.
                Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
                tex.LoadImage(data);
                tex.wrapMode = TextureWrapMode.Clamp;
                tex.Compress(true); // compress texture
                tex.name = name;
                texture = tex;
                return tex;
            }

            // Types other than IMAGE throw rather than return null.
            throw new ApplicationException("Asset [" + this + "] cannot be converted to texture");
        }

        public byte[] Data
        {
            get { return data; }
        }

        public string Name
        {
            get { return name; }
        }

        public AssetType Type
        {
            get { return type; }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("data", data, typeof(byte[]));
            info.AddValue("name", name, typeof(string));
            info.AddValue("type", (int)type, typeof(int));
        }

        public override String ToString()
        {
            return string.Format("[Asset: name={0}, type={1}]", name, type);
        }
    }
}
