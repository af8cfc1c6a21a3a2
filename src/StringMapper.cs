/// <summary>
/// One field per text of the string table.
/// </summary>
public class StringMapper
{
	/// <summary>
	/// StringManager fills these through LitJson's JsonMapper by matching each field name to a key
	/// of the table, so a renamed field is no longer read, and a key the table lacks leaves its
	/// field null.
	/// </summary>
	public string already_get;
	public string charge_first;
	public string code_has_used;
	public string code_time_out;
	public string confirm;
	public string db_error;
	public string double_mode;
	public string download_asset;
	public string download_asset_net_error;
	public string ecoin;
	public string error_empty_name;
	public string error_illegal_name;
	public string error_same_name;
	public string has_new_version;
	public string invalid_code;
	public string money;
	public string net_error;
	public string no_money;
	public string ok;
	public string rank_doubel;
	public string rank_single;
	public string single_mode;
	public string teach_ing;
}
