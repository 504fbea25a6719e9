/*
 * Shows selectedSp on this button's Image when touched and switches back to normalSp one second
 * later. A touch while the selected sprite is showing does nothing, so a second touch does not
 * start another reset.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SnapBtn : MonoBehaviour
{
    public Sprite normalSp;
    public Sprite selectedSp;

	void Start ()
	{
	    GetComponent<Image>().sprite = normalSp;
	}

	void Update ()
	{

	}

    public void OnButtonTouch()
    {
        if (GetComponent<Image>().sprite == this.selectedSp)
        {
            return;
        }

        GetComponent<Image>().sprite = selectedSp;
        StartCoroutine(DelayShow());
    }

    private IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<Image>().sprite = normalSp;
    }
}
