/*
 * Holds fixed user-facing texts as static readonly fields: a boot failure title, two failure
 * messages, a default user name and an arrow glyph.
 */
using SylaVo.Extensions;

internal class Strings
{

	public static readonly string BOOT_FAIL_TITLE = "發生錯誤";

	public static readonly string DOWNLOAD_SERVER_INFO_FAIL_MESSAGE = "無法下載伺服器資訊。\n請於稍後再試。";

	public static readonly string INVALID_DEVICE_ID_MESSAGE = "無法讀取或建立遊戲帳號，缺少手機權限\n\n"
	+ "請在「設定」→「應用程式」→「怪物劇團」\n按下「清除資料」，並在重新啟動遊戲時允許使用「電話」權限\n\n"
	+ "如有疑問，請聯絡客服人員：https://help.example/hc/zh-tw";

	public static readonly string DEFAULT_USER_NAME = "怪物劇團";

	public static readonly string RIGHT_ARROW = "→";
}
