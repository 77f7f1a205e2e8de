/*
 * Shows a random multiplication problem and checks the typed answer, raising onPass, onFail or
 * onCancel for whatever is wired in the inspector. OnEnable calls Reset, so each time the gate is
 * shown it has a fresh problem and an empty answer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class ParentalGate : MonoBehaviour
{
	public UnityEvent onPass;
	public UnityEvent onFail;
	public UnityEvent onCancel;

	public Text problemText;
	public Text answerText;
	
	private string answerString = "-1";

	void OnEnable()
	{
		Reset();
	}

	
	public void Reset()
	{
		// The int overload of Random.Range excludes its upper bound, so each factor is 2 to 9 and
		// the product is at most 81, well within the three-digit input limit.
		int f1 = UnityEngine.Random.Range(2,10);
		int f2 = UnityEngine.Random.Range(2,10);
		
		problemText.text = f1.ToString() + " x " + f2.ToString() + " =";
		answerString = (f1 * f2).ToString();
		answerText.text = string.Empty;
	}

	public void DigitPressed(string digit)
	{
		if(answerText.text.Length < 3)
		{
			answerText.text = answerText.text + digit;
		}
	}

	public void OKPressed()
	{
		// The answer is compared as text, e.g. 7 x 8 needs exactly "56".
		if(answerText.text == answerString)
		{
			onPass.Invoke();
		}
		else
		{
			onFail.Invoke();
		}
	}


	public void DelPressed()
	{
		if (answerText.text.Length > 0 ) answerText.text = answerText.text.Substring(0, answerText.text.Length - 1);
	}

	public void CancelPressed()
	{
		onCancel.Invoke();
	}

	public void Hide()
	{
		StartCoroutine(HideWithDelay());
	}

	public IEnumerator HideWithDelay()
	{
		// Waits one frame before deactivating the object.
		yield return null;
		gameObject.SetActive(false);
	}
}
