using System;

/// <summary>
/// The server's clock as a reply states it (sd: seconds since 1970, UTC); 0 states nothing.
/// </summary>
public class ServerDateModel
{
	private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// How far the server's clock is ahead of the device's, from the last reply that stated it.
	private static TimeSpan s_Offset = TimeSpan.Zero;

	private int m_ServerDate;

	public ServerDateModel(int serverDate)
	{
		m_ServerDate = serverDate;
	}

	public void Updated()
	{
		if (m_ServerDate <= 0)
		{
			return;
		}
		s_Offset = EPOCH.AddSeconds(m_ServerDate) - DateTime.UtcNow;
	}
}
