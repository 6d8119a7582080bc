using System;

namespace AlbumDownloader.Core
{
    /// <summary>
    /// Where a file is read from, and the protocol provider that reads it.
    /// </summary>
    public class ResourceLocation
    {
        public string URL { get; set; }

        /// <summary>
        /// Set by BindProtocolProviderType from the providers registered for the URL's scheme.
        /// </summary>
        public Type ProtocolProviderType { get; set; }

        public static ResourceLocation FromURL(string url)
        {
            ResourceLocation rl = new ResourceLocation();
            rl.URL = url;
            return rl;
        }

        public void BindProtocolProviderType()
        {
            this.ProtocolProviderType = ProtocolProviderFactory.GetProviderType(this.URL);
        }

        /// <summary>
        /// Creates the bound provider, binding it first if that was not done yet.
        /// </summary>
        public IProtocolProvider CreateProvider()
        {
            if (this.ProtocolProviderType == null)
            {
                this.BindProtocolProviderType();
            }
            if (this.ProtocolProviderType == null)
            {
                throw new NotSupportedException("Không hỗ trợ giao thức của " + this.URL);
            }
            return (IProtocolProvider)Activator.CreateInstance(this.ProtocolProviderType);
        }
    }
}
