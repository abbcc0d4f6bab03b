/* Enum of FX values (other than nil). */
enum FadeStatus 
{
	/// <summary>
	/// Paused comes first, so it is the default value of a FadeStatus field.
	/// </summary>
	Paused,
	FadeIn,
	FadeWaiting,
	FadeOut
}
/* Enum of positioning values for the sub splash. */
public enum LogoPositioning
{
	Centered,
	Stretched
}
/* Enum of which kind of level loading should take place. */
public enum SplashType
{
	LoadNextLevelThenFadeOut,
	FadeOutThenLoadNextLevel
}
