/*
 * Implements the provider on the local disk, resolving every relative path under the
 * Application.persistentDataPath captured by Initialize. Reads turn a missing file or an isolated
 * storage error into an empty result, while writes let exceptions through.
 */
using System.IO;
using System.IO.IsolatedStorage;
using UnityEngine;

namespace Helper.Utilities
{
	public class GenericFileSystem : FileSystemProvider
	{
		public override void Initialize()
		{
            m_rootPath = Application.persistentDataPath;
		}
		
		public override void Deinitialize()
		{
		}

        /// <summary>
        /// m_rootPath stays null until Initialize runs, and Path.Combine throws on null, so every
        /// file call depends on that order. An absolute path argument replaces the root entirely.
        /// </summary>
        private string ResolvePath(string path)
        {
            return Path.Combine(m_rootPath, path);
        }

		public override bool FileExists(string path)
		{
			return File.Exists(ResolvePath(path));
		}
		
		public override byte[] ReadFile(string path)
		{
            try
            {
				return File.ReadAllBytes(ResolvePath(path));
            }
			catch(System.IO.FileNotFoundException e)
			{
                // A missing file reads as zero bytes, which a caller cannot tell apart from an
                // empty file.
                return new byte[0];
			}
			catch(IsolatedStorageException)
			{
                return new byte[0];
			}
        }
		
		public override int ReadFile(string path, byte[] data )
		{
            try
            {
				// One Read call fills at most data.Length bytes, so a longer file is read only
				// partially, and the count read is returned.
				using(var f = File.OpenRead(ResolvePath(path)))
	                return f.Read(data, 0, data.Length);
            }
			catch(System.IO.FileNotFoundException e)
			{
				return 0;
			}
			catch(IsolatedStorageException)
			{
				return 0;
			}
		}
		
		public override void WriteFile(string path, byte[] data)
		{
			File.WriteAllBytes(ResolvePath(path), data);
		}

        private string m_rootPath;
    }
}
