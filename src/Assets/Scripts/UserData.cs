/*
 * Holds the user data received from the server in five string-keyed tables: items, gifts, friends,
 * friend requests and bingo. The constructor creates each table empty, so the properties are
 * non-null from the start and only this class can replace them.
 */
using Pluto.Model;

// サーバーから受け取ったユーザーのデータ (端末のデータベースに置かないもの)
public class UserData
{
    public Table<string, Item> ItemTable { get; private set; }
    public Table<string, Gift> GiftTable { get; private set; }
    public Table<string, Friend> FriendTable { get; private set; }
    public Table<string, RequestFriend> RequestFriendTable { get; private set; }
    public Table<string, Bingo> BingoTable { get; private set; }

    public UserData()
    {
        ItemTable = new Table<string, Item>();
        GiftTable = new Table<string, Gift>();
        FriendTable = new Table<string, Friend>();
        RequestFriendTable = new Table<string, RequestFriend>();
        BingoTable = new Table<string, Bingo>();
    }
}
