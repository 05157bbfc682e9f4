/*
 * Shows one Workshop item's title and turns its subscribed marker on or off from the Steam item
 * state, which RefreshSubscribedStatus rereads whenever it is called.
 */
using Assets.Scripts.Mods.Screens;
using Steamworks;
using TMPro;
using UnityEngine;

public class ChildItemEntry : MonoBehaviour
{
    public TextMeshProUGUI Title;
    public GameObject Subscribed;

    protected PublishedFileId_t fileID;

    public void SetData(SteamItem childItem)
    {
        fileID = childItem.FileID;
        Title.text = childItem.Title;
        RefreshSubscribedStatus();
    }

    public void RefreshSubscribedStatus()
    {
        EItemState state = (EItemState)SteamUGC.GetItemState(fileID);
        // Masks out the other state flags, so only the subscribed bit matters.
        bool subscribed = ((state & EItemState.k_EItemStateSubscribed) == EItemState.k_EItemStateSubscribed);
        Subscribed.SetActive(subscribed);
    }
}
