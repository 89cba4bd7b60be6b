using SQLite;

/// <summary>
/// Row of the integer key/value table. Id is the row id from SaveData.tbl_data_int_index; Data is
/// the stored value (bools are kept as 0/1, see SaveData.Save).
/// </summary>
[Table("Tbl_Data_Int")]
public class Tbl_Data_Int
{
	[PrimaryKey]
	public int Id { get; set; }

	public int Data { get; set; }
}
