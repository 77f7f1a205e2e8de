using UnityEngine;

/// <summary>
/// A Response is dynamic text object that can be displayed, read in a voice over,
/// or spoken. Derive from this response for different types of response
/// </summary>

[System.Serializable]
public class Response {
    
    /// <summary>
    /// The text after Fact names have been replaced by fact values
    /// </summary>
	public string replacedText;

    /// <summary>
    /// The real response text
    /// </summary>		
	public string text;

    // Used in tutorial, shows the Animatino to play in the tutorial. It's legacy at this point
	public string animation;
	
	// A clip to play (AudioSource must be present on Responder object)
	public AudioClip audio;
	
	// A function to invoke (Function is sent as message within Responder)
	public string function;

    // How many times this Response has been used
    public int responseCount = 0;
}
