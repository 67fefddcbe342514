/*
 * Serializable request payload holding a request name, fbId and table name.
 */
using UnityEngine;

[System.Serializable]
public class GetUserData
{
    public string request;
    public string fbId;
    public string tableName = "robberbag";
}
