using SQLite;

/// <summary>
/// Row of the stage progress table: one row per cleared stage of a game mode. Mode is the table
/// index WorldManager passes (0 Normal, 1 Difficult, 2 Event1, 3 Saturday/Sunday, 4 Monday ... 8
/// Friday), Stage the 1-based stage number and Stage_Data the stars earned. Mode and Stage together
/// are unique.
/// </summary>
[Table("Tbl_Stage")]
public class Tbl_Stage
{
	[PrimaryKey, AutoIncrement]
	public int Id { get; set; }

	[Indexed(Name = "Tbl_Stage_Mode_Stage", Order = 1, Unique = true)]
	public int Mode { get; set; }

	[Indexed(Name = "Tbl_Stage_Mode_Stage", Order = 2, Unique = true)]
	public int Stage { get; set; }

	public int Stage_Data { get; set; }
}
