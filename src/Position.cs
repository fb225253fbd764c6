namespace PathToOblivion
{
	// Where DrawLevelHeader lines its text up
	public enum position { Left, Centre, Right }
}
