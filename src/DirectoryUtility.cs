/// <summary>
/// DirectoryUtility contains some path functions.
/// </summary>
public static class DirectoryUtility
{

	/// <summary>
	/// Gets the folder name at the queried index from the specified path name.
	/// </summary>
	/// <param name="path">The name of the path.</param>
	/// <param name="index">Index of the folder in the hierarchy.</param>
	/// <param name="keepExtention">If true keeps the file extension of the file in the path.</param>
	/// <example>
	/// GetPathElement("Super/Mega/Fun/Like/A_file_adventure.bird", 0) returns "A_file_adventure"
	/// GetPathElement("Super/Mega/Fun/Like/A_file_adventure.bird", 0, true) returns "A_file_adventure.bird"
	/// GetPathElement("Super/Mega/Fun/Like/A_file_adventure.bird", 2) returns "Fun"
	/// </example>
	public static string GetPathElement(string path, int index, bool keepExtention = false)
	{
		// Splits on forward slashes only, so a backslash-separated path comes back as a single
		// element.
		string[] folders = path.Split('/');
		
		// The index counts back from the end: for "a/b/c.txt", 0 is "c.txt", 1 is "b" and 2 is
		// "a". An index that is negative or not less than the element count throws
		// IndexOutOfRangeException.
		string extractedPath = folders[folders.Length - 1 - index];
		
		if (index == 0 && !keepExtention)
		{
			// Keeps only the text before the first dot, so "archive.tar.gz" gives "archive", while
			// a name with no dot is returned whole.
			return extractedPath.Split('.')[0];
		}

		return extractedPath;
	}
}
