using SQLite;

/// <summary>
/// Row of the string key/value table. Id is the row id from SaveData.tbl_data_str_index; Data is
/// the stored text (may be null, for example a device id that was never set).
/// </summary>
[Table("Tbl_Data_Str")]
public class Tbl_Data_Str
{
	[PrimaryKey]
	public int Id { get; set; }

	public string Data { get; set; }
}
