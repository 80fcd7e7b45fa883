/*
 * Sends the chosen character name to create_character. The reply's tables are merged locally
 * before OnCreateCharacter fires.
 */
using System.Collections.Generic;
using Pluto.Network;

/// <summary>
/// Declared in the global namespace, while its response class sits in Pluto.Network.
/// </summary>
public class CreateCharacterRequest : ContainerHttpRequest
{
	public CreateCharacterRequest (string name) : base ("/create_character")
	{
		// The name is sent unchanged under the key "name".
		Data ["name"] = name;
	}

	public static void send (DefaultHttpRequest.IEventListener target, string name)
	{
		send (new CreateCharacterRequest (name), target);
	}
}

namespace Pluto.Network
{
	public class CreateCharacterResponse{
		public CreateCharacterResponse (CreateCharacterListener.IEventListener listener, Dictionary<string, object> response)
		{
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			listener.OnCreateCharacter (this);
		}

	}

}
