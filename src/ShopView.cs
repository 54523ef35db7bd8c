/*
 * Adjusts the shop layout by the root scale's offset in one pass. f objects move up by the full
 * offset, h and q objects by half and a quarter, and the second array of each pair moves down by
 * the same amount instead. Sprites grow by the full or quarter offset, and panels grow in height.
 * For example, offset 100 moves h objects by ±50 and q objects by ±25. A second call shifts
 * everything again.
 */
using UnityEngine;

public class ShopView : MonoBehaviour
{
	public GameObject[] fObjects = null;
	public GameObject[] hObjects = null;
	public GameObject[] hObjects2 = null;
	public GameObject[] qObjects = null;
	public GameObject[] qObjects2 = null;
	public UISprite[] sprites = null;
	public UISprite[] sprites2 = null;
	public UIPanel[] panels = null;

	public void Start()
	{
	}

	public void ResizeScrollPanel(UIRootScale rootScale)
	{
		Vector3 position = Vector3.zero;
		float offsetV = rootScale.offset;
		float offsetV_2 = rootScale.offset / 2f;
		float offsetV_4 = rootScale.offset / 4f;

		float width = 0f;
		float height = 0f;

		for (int i = 0; i < fObjects.Length; i++) {
			position = fObjects[i].transform.localPosition;
			position.y += offsetV;
			fObjects[i].transform.localPosition = position;
		}
		
		for (int i = 0; i < hObjects.Length; i++) {
			position = hObjects[i].transform.localPosition;
			position.y += offsetV_2;
			hObjects[i].transform.localPosition = position;
		}
		
		for (int i = 0; i < hObjects2.Length; i++) {
			position = hObjects2[i].transform.localPosition;
			position.y -= offsetV_2;
			hObjects2[i].transform.localPosition = position;
		}
		
		for (int i = 0; i < qObjects.Length; i++) {
			position = qObjects[i].transform.localPosition;
			position.y += offsetV_4;
			qObjects[i].transform.localPosition = position;
		}
		
		for (int i = 0; i < qObjects2.Length; i++) {
			position = qObjects2[i].transform.localPosition;
			position.y -= offsetV_4;
			qObjects2[i].transform.localPosition = position;
		}
	
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].height += (int)offsetV;
		}
		
		for (int i = 0; i < sprites2.Length; i++) {
			// The cast truncates, so an offset of 90 gives 22.5, which becomes 22.
			sprites2[i].height += (int)offsetV_4;
		}
		
		for (int i = 0; i < panels.Length; i++) {
			width = panels[i].width;
			height = panels[i].height + offsetV;
			// Width is kept and height grows, so 400 with offset 90 becomes 490. The rect is set
			// at 0,0.
			panels[i].SetRect(0f, 0f, width, height);
		}
	}

}
