using UnityEngine;

/// <summary>
/// The option pages: one page shown at a time, moved by the page arrows.
/// </summary>
public class Options : MonoBehaviour {

	public GameObject[] pages;

	int page;

	void Start()
	{
		Move( 0 );
	}

	public void Move( int dir )
	{
		page = Mathf.Max( 0, Mathf.Min( page + dir, pages.Length - 1 ) );
		for( int i = 0; i < pages.Length; i++ )
		{
			pages[i].SetActive( i == page );
		}
	}

	public bool IsFirstPage()
	{
		return page == 0;
	}

	public bool IsLastPage()
	{
		return page >= pages.Length - 1;
	}
}
