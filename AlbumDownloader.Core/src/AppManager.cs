using System;
using System.Collections.Generic;

namespace AlbumDownloader.Core
{
    /// <summary>
    /// The running program, set up by its start.
    /// </summary>
    public class AppManager
    {
        private static readonly AppManager instance = new AppManager();

        public static AppManager Instance
        {
            get { return instance; }
        }

        public AppInstance Application { get; private set; }

        public void Initialize(AppInstance application)
        {
            this.Application = application;
        }
    }

    /// <summary>
    /// The extensions the program's start created.
    /// </summary>
    public class AppInstance
    {
        private readonly List<object> extensions;

        public AppInstance(params object[] extensions)
        {
            this.extensions = new List<object>(extensions);
        }

        public object GetExtensionByType(Type type)
        {
            return this.extensions.Find(type.IsInstanceOfType);
        }
    }
}
