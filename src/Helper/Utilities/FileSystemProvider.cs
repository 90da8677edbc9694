/*
 * Abstract file access by relative path, shared through one lazily created instance.
 */
using System.IO.IsolatedStorage;

namespace Helper.Utilities
{
	public abstract class FileSystemProvider
	{
        static FileSystemProvider s_instance = null;

        public static FileSystemProvider instance
        {
            get
            {
                // The getter creates a GenericFileSystem but does not call Initialize, so callers
                // must call it before any file operation.
                if (s_instance == null)
                    s_instance = new GenericFileSystem();

                return s_instance;
            }
        }

		public abstract void Initialize();
		public abstract void Deinitialize();

		public abstract bool FileExists(string path);
		public abstract byte[] ReadFile(string path);
		public abstract int ReadFile(string path, byte[] data);
		public abstract void WriteFile(string path, byte[] data);
	}
}
