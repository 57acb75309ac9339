/*
 * Fills a Text component on the same object with the localized string for its key, on Start and on
 * every later enable, so text shows the current language whenever the object reappears.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Localize the specified target label.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Custom/UI/UICustomLocalize")]
public class UICustomLocalize : MonoBehaviour {
    /// <summary>
    /// Localization key.
    /// </summary>
    public string key = string.Empty;
	
	bool mStarted = false;

	public string value  {
		set {
            // Null or empty lookups leave the current text unchanged, and objects without a Text
            // component are skipped.
            if(!string.IsNullOrEmpty(value))
            {
                Text txt = GetComponent<Text>();
                if(txt != null)
                {
                    txt.text = value;
                }
            }					
		}
	}

	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>

	void OnEnable () { if (mStarted) OnLocalize(); }

	/// <summary>
	/// Localize the widget on start.
	/// </summary>

	void Start ()
	{
		// OnEnable runs before Start on first activation, so this flag keeps that first call from
		// localizing twice.
		mStarted = true;
		OnLocalize();
	}
    
    /// <summary>
    /// Determine the initial values for the labels.
    /// </summary>
    public void OnLocalize()
    {
        if (!string.IsNullOrEmpty(key))
        {
            value = CustomLocalization.Get(key);
        }            
    }
}
