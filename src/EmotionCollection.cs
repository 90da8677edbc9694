/// <summary>
/// Finds the scene's EmotionCollection lazily on first access to instance, then caches it.
/// </summary>
public class EmotionCollection : ProgressiveStateArray<ProgressiveState> {
	public static EmotionCollection instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<EmotionCollection>();
			}

			return _instance;
		}
	}
	private static EmotionCollection _instance;
}
