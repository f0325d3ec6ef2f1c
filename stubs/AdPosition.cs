// Stand-in for the ads plugin's type that AdsManagerScript.ShowAds takes; nothing uses it.
public enum AdPosition { }
