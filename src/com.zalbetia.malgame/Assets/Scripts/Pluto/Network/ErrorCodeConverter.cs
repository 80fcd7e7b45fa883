/*
 * Turns an ErrorCode into the client's reaction through two independent lookups: ToDialogMessageId
 * gives the identifier of the dialog message to show, and ToErrorDealings gives the handling
 * category. The two share no state, so a caller can use either one alone. A code with no case
 * falls back to an empty identifier and to Fatal handling, so a code missing here ends up fatal
 * with no specific message.
 */
namespace Pluto.Network {
	/// <summary>
	/// Error code converter.
	/// </summary>
	public static class ErrorCodeConverter {
		/// <summary>
		/// To the dialog message identifier.
		/// </summary>
		/// <returns>The dialog message identifier.</returns>
		public static string ToDialogMessageId(ErrorCode code) {
			// Every code listed here also has a case in ToErrorDealings. Most of them map to
			// Warning there, but Error_Monster_Not_Exist, Error_Create_Developer_Payload_Failed,
			// Error_Shop_Not_Exist, Error_Event_Raid_Not_Found and Error_Event_Not_Open are Fatal,
			// so their message goes with a fatal outcome.
			switch (code) {
				case ErrorCode.Error_Gear_Not_Enough: return "ShopGearHaveNo";
				// Identifiers are not unique: Error_Number_Of_Erase_An_Item_Has_Too_Many below
				// reuses RaidSummonFailure, so the identifier alone cannot tell these two codes
				// apart.
				case ErrorCode.Error_Raid_Ticket_Not_Enough: return "RaidSummonFailure";
				case ErrorCode.Error_Stamina_Not_Enough: return "StaminaNotEnough";
				case ErrorCode.Error_Monster_Not_Exist: return "MonsterMenuNoSelPw";
				case ErrorCode.Error_Change_Party_Cost_Over: return "MonsterMenuCostOver";
				case ErrorCode.Error_Number_Of_Erase_An_Item_Has_Too_Many: return "RaidSummonFailure";
				case ErrorCode.Error_It_Is_Already_Friends: return "ShakeFriendAlready";
				// Error_Friend_Request_To_The_Opponent_Is_Full further down also yields
				// ShakeFriendPartnerMax.
				case ErrorCode.Error_Friends_Of_The_Opponent_Is_Full: return "ShakeFriendPartnerMax";
				case ErrorCode.Error_Friend_Of_His_Is_Full: return "ShakeFriendMyMax";
				case ErrorCode.Error_An_Empty_String: return "TakeOverNoInput";
				case ErrorCode.Error_Banned_Word: return "MyPageInputFailed";
				// Both codes here share ShopNotComm, while the receipt, purchase and over-use
				// failures share ShopBuyNot.
				case ErrorCode.Error_Create_Developer_Payload_Failed: return "ShopNotComm";
				case ErrorCode.Error_Shop_Not_Exist: return "ShopNotComm";
				case ErrorCode.Error_Invalid_Receipt: return "ShopBuyNot";
				case ErrorCode.Error_Purchase_Failed: return "ShopBuyNot";
				case ErrorCode.Error_Shake_With_This_User_Is_Up_To_1_Times_Per_Day: return "ShakeUserLimited";
				case ErrorCode.Error_Shake_Is_Up_To_5_Times_A_Day: return "ShakeTodayLimited";
				// Error_Event_Not_Open also yields QuestEventTimeOut, yet ToErrorDealings treats
				// that code as Fatal and this one as Warning.
				case ErrorCode.Error_Event_Period_Overed: return "QuestEventTimeOut";
				case ErrorCode.Error_Event_Raid_Not_Found: return "RaidEventEnd";
				// Error_Trade_Same_User shares ShakeTradeTwiceSameUser with this code.
				case ErrorCode.Error_Trade_Same_Date_Time: return "ShakeTradeTwiceSameUser";
				case ErrorCode.Error_Trade_Rarity_3: return "ShakeTradeLimited";
				case ErrorCode.Error_Event_Not_Open: return "QuestEventTimeOut";
				case ErrorCode.Error_Not_Same_Passwd: return "TakeOverPassMiss";
				case ErrorCode.Error_Shop_Over_Used: return "ShopBuyNot";
				case ErrorCode.Error_Friend_Request_To_The_Opponent_Is_Full: return "ShakeFriendPartnerMax";
				case ErrorCode.Error_Trade_Same_User: return "ShakeTradeTwiceSameUser";
				case ErrorCode.Error_Is_Already_Input_Code: return "HomeCampaignFailure";
				// Any other code gets string.Empty, meaning no message was assigned. This includes
				// Error_None and every code handled only by ToErrorDealings, such as
				// Error_Coin_Not_Enough.
				default: return string.Empty;
			}
		}

		/// <summary>
		/// Six categories are used: None, Fatal, Warning, Retry, AccountLock and AppUpdate.
		/// </summary>
		public static ErrorDealings ToErrorDealings(ErrorCode code) {
			switch (code) {
				// Error_Bingo_Not_Found further down is the only other code mapped to None.
				case ErrorCode.Error_None: return ErrorDealings.None;
				case ErrorCode.Error_Assertion_Failed: return ErrorDealings.Fatal;
				case ErrorCode.Error_File_Not_Found: return ErrorDealings.Fatal;
				case ErrorCode.Error_Invalid_Argument: return ErrorDealings.Fatal;
				case ErrorCode.Error_Invalid_Params: return ErrorDealings.Fatal;
				case ErrorCode.Error_Unknown: return ErrorDealings.Fatal;
				case ErrorCode.Error_Session_Time_Out: return ErrorDealings.Fatal;
				case ErrorCode.Error_Parse: return ErrorDealings.Fatal;
				// Error_Retry is classed Fatal. The Retry category goes only to
				// Error_AssetBundle_Load_Failed and Error_Network_Connection_Failed.
				case ErrorCode.Error_Retry: return ErrorDealings.Fatal;
				case ErrorCode.Error_Session_Start_Failed: return ErrorDealings.Fatal;
				// Error_Locked_Player_Id is the only code mapped to AccountLock; Error_Locked_BAN
				// further down maps to Warning.
				case ErrorCode.Error_Locked_Player_Id: return ErrorDealings.AccountLock;
				case ErrorCode.Error_Maintenance: return ErrorDealings.Fatal;
				// A failed device update is a Warning, unlike the maintenance, id and
				// authentication failures around it, which are Fatal.
				case ErrorCode.Error_Device_Update_Failed: return ErrorDealings.Warning;
				case ErrorCode.Error_Id_Not_Found: return ErrorDealings.Fatal;
				case ErrorCode.Error_Authentication: return ErrorDealings.Fatal;
				case ErrorCode.Error_User_Not_Exist: return ErrorDealings.Fatal;
				case ErrorCode.Error_AssetBundle_Load_Failed: return ErrorDealings.Retry;
				case ErrorCode.Error_Internal_Server_Error: return ErrorDealings.Fatal;
				case ErrorCode.Error_Network_Connection_Failed: return ErrorDealings.Retry;
				case ErrorCode.Error_Xa_Transaction_Faild: return ErrorDealings.Fatal;
				case ErrorCode.Error_Get_Class_Failed: return ErrorDealings.Fatal;
				case ErrorCode.Error_Update_Models_Failed: return ErrorDealings.Fatal;
				case ErrorCode.Error_Not_Divide_Model: return ErrorDealings.Fatal;
				// Coin, gem, gear, bravo, ticket and stamina shortages, and an already full
				// stamina, all map to Warning.
				case ErrorCode.Error_Coin_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Gem_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Gear_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Bravo_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Event_Ticket_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Raid_Ticket_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Stamina_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Stamina_Already_Fill: return ErrorDealings.Warning;
				// Both account creation failures are Fatal, including the already-created case.
				case ErrorCode.Error_User_Create_Failed: return ErrorDealings.Fatal;
				case ErrorCode.Error_User_Already_Created: return ErrorDealings.Fatal;
				case ErrorCode.Error_Currency_Not_Exist: return ErrorDealings.Warning;
				case ErrorCode.Error_Box_Not_Exist: return ErrorDealings.Fatal;
				case ErrorCode.Error_Monster_Not_Exist: return ErrorDealings.Fatal;
				case ErrorCode.Error_Monster_Locked: return ErrorDealings.Warning;
				case ErrorCode.Error_Change_Party_Duplicate: return ErrorDealings.Warning;
				case ErrorCode.Error_Change_Party_Cost_Over: return ErrorDealings.Warning;
				case ErrorCode.Error_Change_Party_Max_Count_Over: return ErrorDealings.Warning;
				case ErrorCode.Error_Strengthen_Monster_Max_Material_Count_Over: return ErrorDealings.Warning;
				case ErrorCode.Error_Strengthen_Monster_Material_Monster_Duplicate: return ErrorDealings.Warning;
				case ErrorCode.Error_Strengthen_Monster_Max_Lv: return ErrorDealings.Warning;
				// Of the strengthen and evolve checks, only a missing evolve material is Fatal;
				// the rest are Warning.
				case ErrorCode.Error_Evolve_Monster_Material_Not_Enough: return ErrorDealings.Fatal;
				case ErrorCode.Error_Evolve_Monster_Evolve_Monster_Not_Exist: return ErrorDealings.Warning;
				case ErrorCode.Error_Evolve_Monster_Not_Max_Level: return ErrorDealings.Warning;
				case ErrorCode.Error_Sell_Monster_Max_Count_Over: return ErrorDealings.Warning;
				case ErrorCode.Error_Not_Same_Monster_Type: return ErrorDealings.Warning;
				case ErrorCode.Error_Max_Skill_Up_Monster_Over: return ErrorDealings.Warning;
				case ErrorCode.Error_Number_Of_Erase_An_Item_Has_Too_Many: return ErrorDealings.Warning;
				case ErrorCode.Error_He_Has_Been_Selected: return ErrorDealings.Warning;
				case ErrorCode.Error_It_Is_Already_Friends: return ErrorDealings.Warning;
				case ErrorCode.Error_Friends_Of_The_Opponent_Is_Full: return ErrorDealings.Warning;
				case ErrorCode.Error_Friend_Of_His_Is_Full: return ErrorDealings.Warning;
				case ErrorCode.Error_Not_Been_Request_Friend: return ErrorDealings.Warning;
				case ErrorCode.Error_Not_A_Friend: return ErrorDealings.Warning;
				case ErrorCode.Error_An_Empty_String: return ErrorDealings.Warning;
				case ErrorCode.Error_Banned_Word: return ErrorDealings.Warning;
				// Payload creation failure and a missing shop are Fatal, while a bad receipt or a
				// failed purchase is only a Warning.
				case ErrorCode.Error_Create_Developer_Payload_Failed: return ErrorDealings.Fatal;
				case ErrorCode.Error_Shop_Not_Exist: return ErrorDealings.Fatal;
				case ErrorCode.Error_Invalid_Receipt: return ErrorDealings.Warning;
				case ErrorCode.Error_Purchase_Failed: return ErrorDealings.Warning;
				case ErrorCode.Error_Monster_Has_Been_Used_At_The_Party: return ErrorDealings.Warning;
				// Both of these codes are Fatal, while the gacha material and shake codes that
				// follow are Warning.
				case ErrorCode.Error_Mastermainte_Not_Login: return ErrorDealings.Fatal;
				case ErrorCode.Error_Number_of_Gacha_specified_is_invalid: return ErrorDealings.Fatal;
				case ErrorCode.Error_There_Is_Not_Enough_Material_Of_Gacha: return ErrorDealings.Warning;
				case ErrorCode.Error_Shake_Gacha_Does_Not_Start: return ErrorDealings.Warning;
				case ErrorCode.Error_Is_Already_Receiving: return ErrorDealings.Warning;
				case ErrorCode.Error_Shake_With_This_User_Is_Up_To_1_Times_Per_Day: return ErrorDealings.Warning;
				case ErrorCode.Error_Shake_Is_Up_To_5_Times_A_Day: return ErrorDealings.Warning;
				case ErrorCode.Error_Change_Party_Main_All_Remove: return ErrorDealings.Warning;
				case ErrorCode.Error_Change_Party_Leader_Remove: return ErrorDealings.Warning;
				case ErrorCode.Error_Event_Period_Overed: return ErrorDealings.Warning;
				case ErrorCode.Error_Event_Raid_Already_Summon: return ErrorDealings.Warning;
				// A raid already dead or escaped, and a raid not found, are Fatal; an already
				// summoned raid or an already requested rescue is Warning.
				case ErrorCode.Error_Event_Raid_Already_Dead: return ErrorDealings.Fatal;
				case ErrorCode.Error_Event_Raid_Already_Escape: return ErrorDealings.Fatal;
				case ErrorCode.Error_Event_Raid_Already_Request_Rescue: return ErrorDealings.Warning;
				case ErrorCode.Error_Event_Raid_Not_Found: return ErrorDealings.Fatal;
				case ErrorCode.Error_Trade_Same_Date_Time: return ErrorDealings.Warning;
				case ErrorCode.Error_Trade_Rarity_3: return ErrorDealings.Warning;
				// Error_Trade_Not_Exist and Error_Trade_Already are Fatal, unlike the same-time
				// and rarity trade limits above, which are Warning.
				case ErrorCode.Error_Trade_Not_Exist: return ErrorDealings.Fatal;
				case ErrorCode.Error_Trade_Already: return ErrorDealings.Fatal;
				case ErrorCode.Error_Event_Not_Open: return ErrorDealings.Fatal;
				case ErrorCode.Error_Takeover_Not_Found: return ErrorDealings.Warning;
				case ErrorCode.Error_Takeover_Id_Already_Created: return ErrorDealings.Warning;
				// Mapped to None, the same result as Error_None, so the category alone cannot tell
				// this code apart from no error.
				case ErrorCode.Error_Bingo_Not_Found: return ErrorDealings.None;
				case ErrorCode.Error_Item_Not_Enough: return ErrorDealings.Warning;
				case ErrorCode.Error_Item_Unavailable: return ErrorDealings.Warning;
				case ErrorCode.Error_Not_Same_Passwd: return ErrorDealings.Warning;
				case ErrorCode.Error_Shop_Over_Used: return ErrorDealings.Warning;
				case ErrorCode.Error_Locked_BAN: return ErrorDealings.Warning;
				// Error_Need_Update is the only code mapped to AppUpdate.
				case ErrorCode.Error_Need_Update: return ErrorDealings.AppUpdate;
				case ErrorCode.Error_Friend_Request_To_The_Opponent_Is_Full: return ErrorDealings.Warning;
				case ErrorCode.Error_Trade_Same_User: return ErrorDealings.Warning;
				case ErrorCode.Error_Is_Already_Input_Code: return ErrorDealings.Warning;
				// Unlisted codes, including any added to ErrorCode without a case here, are
				// treated as Fatal rather than ignored.
				default: return ErrorDealings.Fatal;
			}
		}
	}
}
