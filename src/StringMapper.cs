/// <summary>
/// One field per text of the string table.
/// </summary>
public class StringMapper
{
	public string confirm;
	public string download_asset;
	public string double_mode;
	public string download_asset_net_error;
	public string ecoin;
	public string has_new_version;
	public string money;
	public string net_error;
	public string ok;
	public string single_mode;
	public string teach_ing;
}
