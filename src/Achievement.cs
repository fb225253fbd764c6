namespace PathToOblivion
{
	public class Achievement
	{
		public string name;
		public string description;
		public int points;
		/// <summary>
		/// Set by UpdateAchievements from the matching condition on each call.
		/// </summary>
		public bool conditionMet;

		public Achievement(string name, string description, int points)
		{
			this.name = name;
			this.description = description;
			this.points = points;
		}
	}
}
