/// <summary>
/// Names three states, with Move at zero, so Move is the default value.
/// </summary>
public enum Monster2State
{
	Move,
	Cicle,
	CicleMove,
}
