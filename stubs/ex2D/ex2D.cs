// Stand-in for the ex2D sprite plug-in: sprites, sprite fonts and sprite animations keep the state set on them.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public Vector2 scale = new Vector2(1, 1);
}

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
}

public class exSpriteAnimation : MonoBehaviour
{
	public bool isPlaying;

	public void Stop() { isPlaying = false; }
	public void SetDefaultSprite() { }
	public void PlayDefault() { isPlaying = true; }
}
