/*
 * Writes a one-based mission heading and a rounded percentage into two labels.
 */
using UnityEngine;

public class MissionLabel : MonoBehaviour {
	
	public UILabel labelMission;
	public UILabel labelProgress;

	public void SetLabel( int number, float amount )
	{
		// A fraction of 0.456 becomes 46, and a number of 0 is shown as NO.1.
		int prg = Mathf.RoundToInt( amount * 100 );
		labelMission.text = string.Format( "ＭＩＳＳＩＯＮ ＮＯ.{0}", number + 1 );
		labelProgress.text = string.Format( "{0}％", prg );
	}
}
