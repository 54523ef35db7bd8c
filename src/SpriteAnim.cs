using UnityEngine;

/// <summary>
/// Flip-book animation: shows namePrefix + frame index (0 to spriteCount-1), one frame every
/// animInterval frames, while enabled. With spriteCount 0 the prefix is a still sprite's name.
/// </summary>
public class SpriteAnim : MonoBehaviour {

	public UISprite sprite;
	public string namePrefix = "";
	public int spriteCount;
	public int animInterval;

	int frame;
	int index;

	void Update()
	{
		if( spriteCount > 0 && ++frame >= animInterval )
		{
			frame = 0;
			index = (index + 1) % spriteCount;
		}
		Show();
	}

	/// <summary>
	/// Back to the first sprite; the animation restarts from there.
	/// </summary>
	public void Reset()
	{
		frame = 0;
		index = 0;
		Show();
	}

	void Show()
	{
		sprite.spriteName = spriteCount > 0 ? namePrefix + index : namePrefix;
	}
}
