/*
 * Shows one chat entry in the UI. Populate stores the entry, turns its Unix timestamp into local
 * time, writes the color-tagged text, hides the level display when no level is given, and grows
 * the background to fit the text. After that, Update rewrites the time label every frame from the
 * stored timestamp, so Populate must run first. ColorChatMessage picks the system, other-player or
 * own colors by comparing PlayerId.
 */
using UnityEngine;

public class DCUIChatItem : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel BodyLabel;
	public UILabel TimeLabel;
	public UILabel LevelLabel;
	public UITexture BackgroundSprite;
	public UISprite PlayerLevelSprite;
	public GameObject PlayerLevelGO;
	public Color YourNameColor;
	public Color YourMessageColor;
	public Color TheirNameColor;
	public Color TheirMessageColor;
	public Color SystemNameColor;
	public Color SystemMessageColor;
	
	protected CChatEntry chatEntry;
	public System.DateTime timestamp;
	
	public void Populate(CChatEntry entry)
	{
		chatEntry = entry;
		
        try
        {
		    timestamp = TFUtils.EpochToDateTime((int)chatEntry.UnixTimestamp).ToLocalTime();
        }
        catch (System.OverflowException)
        {
            Debug.LogWarning("Error parsing timestamp: " + chatEntry.UnixTimestamp);
		    // If the conversion throws OverflowException, falling back to the current time makes
		    // the label show the recent-message text.
		    timestamp = System.DateTime.Now;
        }
        
        BodyLabel.text = ColorChatMessage(chatEntry);
		
		if(!string.IsNullOrEmpty(chatEntry.PlayerLevel))
		{
			LevelLabel.text = chatEntry.PlayerLevel;
		}
		else
		{
			PlayerLevelGO.SetActive(false);
		}
		// grow the background only when the body and time labels need more room than its current height
		int backBoundriesHeight = this.BackgroundSprite.height;
		// Needed height is the body and time label heights, plus how far the body sits below the
		// pivot, plus the time label's bottom anchor offset. For example, 40 + 20 + 15 + 5 = 80,
		// so a 60-high background grows to 80 while a 100-high one stays at 100.
		int bodyTxtHeight = this.BodyLabel.height + this.TimeLabel.height + (int)Mathf.Abs(this.BodyLabel.transform.localPosition.y) + 
				this.TimeLabel.bottomAnchor.absolute;
		this.BackgroundSprite.height = (backBoundriesHeight > bodyTxtHeight)? backBoundriesHeight : bodyTxtHeight;
	}
	
	void Update() {
		TimeLabel.text = GetTimeDifference();
	}
	
	protected string GetTimeDifference()
	{
		string timeDisplayString = string.Empty;
		
		System.TimeSpan timeDifference = System.DateTime.Now - timestamp;
		
		// A negative span means the timestamp is later than the local clock, and it gets the same
		// recent text.
		if(timeDifference.TotalSeconds >= 0)
		{
			// The casts truncate, so 23 hours 59 minutes shows as "23h Ago" and 90 seconds as
			// "1m Ago".
			int tDays = (int)timeDifference.TotalDays;
			int tHours = (int)timeDifference.TotalHours;
			int tMinutes = (int)timeDifference.TotalMinutes;
			int tSeconds = (int)timeDifference.TotalSeconds;
			
			if(tDays > 0)
			{
				timeDisplayString = tDays + "d Ago";
			}
			else if(tHours > 0)
			{
				timeDisplayString = tHours + "h Ago";
			}
			else if(tMinutes > 0)
			{
				timeDisplayString = tMinutes + "m Ago";
			}
			else if(tSeconds >= 0)
			{
				timeDisplayString = LORNETIALocalization.Get("!!CHAT_MESSAGE_RECENT_TIME");
			}
		}
		else
		{
			timeDisplayString = LORNETIALocalization.Get("!!CHAT_MESSAGE_RECENT_TIME");
		}

		return timeDisplayString;
	}
	
	public string ColorChatMessage(CChatEntry chatEntry)
	{
		string result = string.Empty;
		// Entries with PlayerId "n/a" are system messages, which get a space instead of a colon
		// after the name.
		if (chatEntry.PlayerId == "n/a")
		{
			result = MakeRGBColorTag(SystemNameColor) + chatEntry.Name + "[-] " + MakeRGBColorTag(SystemMessageColor) +
				chatEntry.Message + "[-]";;
		}
		else if(chatEntry.PlayerId != SessionManager.Instance.PlayerID)
		{
			result = MakeRGBColorTag(TheirNameColor) + chatEntry.Name + ":[-] " + MakeRGBColorTag(TheirMessageColor) +
				chatEntry.Message + "[-]";
		}
		else if(chatEntry.PlayerId == SessionManager.Instance.PlayerID)
		{
			result = MakeRGBColorTag(YourNameColor) + chatEntry.Name + ":[-] " + MakeRGBColorTag(YourMessageColor) +
				chatEntry.Message + "[-]";
		}
		
		return result;
	}
	
	public string MakeRGBColorTag(Color color)
	{
		// ToHtmlStringRGB drops alpha, so pure red becomes "[FF0000]".
		return "[" + ColorUtility.ToHtmlStringRGB(color) + "]";
	}
}
