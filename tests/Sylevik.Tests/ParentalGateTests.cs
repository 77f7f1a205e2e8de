/*
 * Tests ParentalGate through buttons wired as the inspector would wire them. The constructor
 * builds the gate inactive, adds its texts and a keypad of named buttons with persistent
 * listeners, and then activates it. xUnit builds a fresh instance for each test, so each test gets
 * its own gate and outcome list. Press clicks buttons by name, and Product reads the shown problem
 * to work out the right answer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ParentalGateTests : GameTest
{
	readonly List<string> outcomes = new List<string>();
	readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
	ParentalGate gate;

	public ParentalGateTests()
	{
		var go = new GameObject("ParentalGate");
		go.SetActive(false);
		gate = go.AddComponent<ParentalGate>();
		gate.problemText = Child<Text>(go, "Problem");
		gate.answerText = Child<Text>(go, "Answer");
		gate.onPass.AddListener(() => outcomes.Add("pass"));
		gate.onFail.AddListener(() => outcomes.Add("fail"));
		gate.onCancel.AddListener(() => outcomes.Add("cancel"));
		// The keypad's buttons, wired in the inspector.
		for (int d = 0; d <= 9; d++) Child<Button>(go, d.ToString()).onClick.AddPersistentListener(gate, "DigitPressed", d.ToString());
		Child<Button>(go, "OK").onClick.AddPersistentListener(gate, "OKPressed");
		Child<Button>(go, "Del").onClick.AddPersistentListener(gate, "DelPressed");
		var cancel = Child<Button>(go, "Cancel");
		cancel.onClick.AddPersistentListener(gate, "CancelPressed");
		// Cancel has two listeners, CancelPressed and then Hide. The gate is inactive after the
		// next frame.
		cancel.onClick.AddPersistentListener(gate, "Hide");
		go.SetActive(true);
	}

	T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		var c = go.AddComponent<T>();
		// Buttons are recorded by object name so Press can find them.
		if (c is Button b) buttons[name] = b;
		return c;
	}

	void Press(string keys)
	{
		foreach (var key in keys.Split(' ')) buttons[key].onClick.Invoke();
	}

	/// <summary>The product of the problem shown, such as "7 x 8 =".</summary>
	int Product()
	{
		var parts = gate.problemText.text.Split(' ');
		// The problem text splits on spaces into a, "x", b and "=", and each factor lies in 2..9.
		Assert.Equal(new[] { "x", "=" }, new[] { parts[1], parts[3] });
		int a = int.Parse(parts[0]), b = int.Parse(parts[2]);
		Assert.InRange(a, 2, 9);
		Assert.InRange(b, 2, 9);
		return a * b;
	}

	/// <summary>
	/// Each digit becomes its own key, so 56 gives "5 6".
	/// </summary>
	static string Keys(int number) { return string.Join(" ", number.ToString().ToCharArray()); }

	[Fact]
	public void RightProductPassesWrongAnswerFailsAndCancelCancels()
	{
		Assert.Equal("", gate.answerText.text);
		Press(Keys(Product()));
		Press("OK");
		Assert.Equal(new[] { "pass" }, outcomes);

		// Reopened, the gate asks anew.
		gate.gameObject.SetActive(false);
		gate.gameObject.SetActive(true);
		Assert.Equal("", gate.answerText.text);
		Press(Keys(Product() + 1));
		Press("OK");
		Press("Cancel");
		Assert.Equal(new[] { "pass", "fail", "cancel" }, outcomes);
		StandIn.Frame();
		Assert.False(gate.gameObject.activeSelf);
	}

	[Fact]
	public void DigitsBeyondThreeAreIgnoredAndDelTakesTheLastBack()
	{
		// The answer holds at most three digits, so the fourth press is ignored, and Del on an
		// empty answer does nothing. Since a product is at most 81, "0 Del" adds a digit and takes
		// it back.
		Press("1 2 3 4");
		Assert.Equal("123", gate.answerText.text);
		Press("Del Del Del Del");
		Assert.Equal("", gate.answerText.text);
		Press(Keys(Product()) + " 0 Del");
		Press("OK");
		Assert.Equal(new[] { "pass" }, outcomes);
	}
}
