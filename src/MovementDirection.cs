/// <summary>
/// The six swipe directions on the hexagon board; TryMove tries each in turn.
/// </summary>
public enum MovementDirection
{
	UPPER_LEFT,
	UPPER_RIGHT,
	RIGHT,
	LOWER_RIGHT,
	LOWER_LEFT,
	LEFT
}
