/*
 * Feature switch response: a list of function keys, each with an enabled flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FunctionNoteRecvModel : BaseModel<FunctionNoteRecvModel>
{
    public List<FunctionNoteElementModel> elements;
}

[Serializable]
public class FunctionNoteElementModel
{
    public string functionKey;
    public bool isEnable;
}
