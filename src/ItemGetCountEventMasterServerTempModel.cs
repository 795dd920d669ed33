/*
 * Keeps the item-get-count event list taken from the server parameters.
 */
using System.Collections.Generic;


[System.Serializable]
public class ItemGetCountEventMasterServerTempModel
{
    public List<ItemGetCountEventMasterServerModel> EVENT_LISTPARTS = new List<ItemGetCountEventMasterServerModel>();

    public ItemGetCountEventMasterServerTempModel()
    {

    }

    /// <summary>
    /// Replaces the list wholesale with param's ITEM_GET_COUNT_EVENT_LIST; the dump step runs only
    /// when that list is non-null.
    /// </summary>
    public void SetServerParameters(ServerParameterModel param = null, bool boot = false)
    {
        EVENT_LISTPARTS = param.ITEM_GET_COUNT_EVENT_LIST;
        if (EVENT_LISTPARTS != null)
        {
            DumpOrderListParts();
        }
    }

    void DumpOrderListParts()
    {
        
    }

}
