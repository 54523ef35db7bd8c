using UnityEngine;
using System.Collections;

/// <summary>
/// On the NGUI root: works out how much taller the screen is than the 640x960 design, and says
/// when the boot wait is over.
/// </summary>
public class UIRootScale : MonoBehaviour {

	const float DESIGN_WIDTH = 640f;
	const float DESIGN_HEIGHT = 960f;
	const float BOOT_TIME = 0.5f;

	/// <summary>
	/// Extra height in design units when the screen fits the design width; 0 when it is not taller.
	/// For example, 1080x1920 gives 1137.8 - 960 = 177.8.
	/// </summary>
	public float offset { get; private set; }
	public bool finished { get; private set; }

	void Awake()
	{
		float height = Screen.height * DESIGN_WIDTH / Screen.width;
		offset = height > DESIGN_HEIGHT ? height - DESIGN_HEIGHT : 0f;
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds( BOOT_TIME );
		finished = true;
	}
}
