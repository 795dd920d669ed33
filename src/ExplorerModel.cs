using System;
using System.Collections.Generic;

/// <summary>
/// The explorer as saved: the cave's repair, and the dig under way.
/// </summary>
[Serializable]
public class ExplorerModel
{
	[Serializable]
	public class BrokenInfo
	{
		/// <summary>When the repair started (ticks), "0" when none is under way.</summary>
		public string extendStartTime = "0";
		public bool hasExtended;
	}

	[Serializable]
	public class ExploringInfo
	{
		/// <summary>The tool the dig uses (ItemList name).</summary>
		public string item = string.Empty;
		/// <summary>When the dig started (ticks).</summary>
		public string time = "0";
		/// <summary>What the dig has brought up (ItemList names).</summary>
		public List<string> deliverables = new List<string>();
		public bool isExploring;
	}
}
