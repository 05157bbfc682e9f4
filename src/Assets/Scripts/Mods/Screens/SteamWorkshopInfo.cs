/*
 * Plain data holder for one Workshop item's Steam-side details: rating, vote counts, author, tags,
 * update time, collection flag and the child items it requires. The details worker fills
 * VoteStatus from the user-vote reply, checking VotedUp before VotedDown and falling back to
 * NotVoted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using log4net;

namespace Assets.Scripts.Mods.Screens
{
  public class SteamWorkshopInfo
  {
        public float Rating;
        public int NumVotesUp;
        public int NumVotesDown;
        public ulong PublishedFileID;
        public CSteamID AuthorID;
        public VoteStatusEnum VoteStatus;
        public string Tags;
        public DateTime LastUpdated;
        public bool IsCollection;

        public List<SteamItem> ChildItems = new List<SteamItem>();

        public override string ToString()
        {
            // Reports the number of child items, not their IDs, under the ChildPublishedFileIDs
            // label.
            return string.Format("SteamItemID: {0}\nIsCollection: {1}\nChildPublishedFileIDs: {2}\nRating: {3}\nVotes Up/Down: {4}/{5}\nVote Status: {6}",
                PublishedFileID, IsCollection, this.ChildItems.Count, Rating, NumVotesUp, NumVotesDown, VoteStatus);
        }

        public enum VoteStatusEnum
        {
            NotVoted,
            VotedUp,
            VotedDown
        }
  }
  
}
