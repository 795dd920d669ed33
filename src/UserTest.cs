/*
 * Serializable payload listing tutorial names, each paired with a list of user ids.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialSkipNoteRecvModel : BaseModel<TutorialSkipNoteRecvModel>
{
	public List<TutorialSkipNoteElementModel> elements;
}

[Serializable]
public class TutorialSkipNoteElementModel
{
	public string tutorialName;
	public List<int> userIds;
}
