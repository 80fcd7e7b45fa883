public partial class QuestMenu
{
	public	enum	DifficultType
	{
		EASY = 1,
		NORMAL,
		HARD,
		NONE,
	}
}
