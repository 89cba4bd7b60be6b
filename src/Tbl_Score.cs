using SQLite;

/// <summary>
/// Row of the local score table shown by the Local ranking tab: the player's name, the score, the
/// country code and the time the score was recorded, as text.
/// </summary>
[Table("Tbl_Score")]
public class Tbl_Score
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }

	public string Name { get; set; }

	public int Score { get; set; }

	public string CountryCode { get; set; }

	public string InsertTime { get; set; }
}
