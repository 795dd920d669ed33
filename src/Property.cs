/// <summary>
/// Build and device settings. A release build: debug flags off. The player and tests set these
/// before the game starts.
/// </summary>
public static class Property
{
	// Shows the debug menu and info, and lets game time be shifted.
	public static bool debugMenu = false;

	// Asks the server for the daily login bonus in its debug form.
	public static bool debugDaylyBonus = false;

	// Off: device plug-ins are not called.
	public static bool release = true;

	public static bool analytics = true;

	// Language of the texts (GameString) and of language-dependent prices and sprites.
	public static MessageData.LANGUAGE LanguageIndex = MessageData.LANGUAGE.JAPAN;

	// Package name of the app; the device plug-in classes and product ids start with it.
	public static string BundleIdentifier = "com.example.catisland";

	// Base address of the game server.
	public static string ServerURL = "http://127.0.0.1:8080";
}
