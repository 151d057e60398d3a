using Evolution.IndianHunter.Types;
using UnityEngine;

/// <summary>
/// One counter of the resource panel. UpdateView counts the label from the old total to the new
/// one over CountDuration seconds; UpdateViewInstantly shows a value at once. A max of -1 means no
/// cap, otherwise the label reads "amount/max".
/// </summary>
public class ResourceView : MonoBehaviour
{
	public ResourceType type;

	/// <summary>
	/// Falls back to the first UILabel below this object.
	/// </summary>
	public UILabel Label;

	/// <summary>
	/// Seconds a change takes to count up or down, in game time.
	/// </summary>
	public float CountDuration = 1f;

	private int _from;
	private int _to;
	private int _max = -1;
	private float _elapsed;
	private bool _counting;

	public void UpdateViewInstantly(int amount, int max)
	{
		_counting = false;
		_from = _to = amount;
		_max = max;
		Show(amount);
	}

	/// <summary>
	/// storedTotal is the total before the change and delta the change, e.g. 120 and -25 count
	/// from 120 down to 95. A change arriving mid-count starts from the value then shown.
	/// </summary>
	public void UpdateView(int storedTotal, int delta, int max)
	{
		_from = _counting ? CurrentValue() : storedTotal;
		_to = storedTotal + delta;
		_max = max;
		_elapsed = 0f;
		_counting = CountDuration > 0f && _from != _to;
		Show(_counting ? _from : _to);
	}

	private void Update()
	{
		if (!_counting)
			return;

		_elapsed += Time.deltaTime;
		if (_elapsed >= CountDuration)
		{
			_counting = false;
			Show(_to);
			return;
		}
		Show(CurrentValue());
	}

	private int CurrentValue()
	{
		return Mathf.RoundToInt(Mathf.Lerp(_from, _to, _elapsed / CountDuration));
	}

	private void Show(int amount)
	{
		if (Label == null)
			Label = GetComponentInChildren<UILabel>();
		if (Label == null)
			return;

		Label.text = _max < 0 ? amount.ToString() : amount + "/" + _max;
	}
}
