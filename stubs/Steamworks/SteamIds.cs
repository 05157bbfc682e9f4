// Stand-in for the Steamworks.NET id and handle structs (AppId_t, AccountID_t, CSteamID, PublishedFileId_t, SteamAPICall_t, UGCQueryHandle_t, UGCHandle_t).
using System;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET, the id structs here have no IComparable, and only PublishedFileId_t
    /// converts to and from its raw number.
    /// </summary>
    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString() { return m_AppId.ToString(); }
        public override bool Equals(object other) { return other is AppId_t && Equals((AppId_t)other); }
        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public static bool operator ==(AppId_t x, AppId_t y) { return x.m_AppId == y.m_AppId; }
        public static bool operator !=(AppId_t x, AppId_t y) { return x.m_AppId != y.m_AppId; }
    }

    public struct AccountID_t : IEquatable<AccountID_t>
    {
        public uint m_AccountID;

        public AccountID_t(uint value)
        {
            m_AccountID = value;
        }

        public override string ToString() { return m_AccountID.ToString(); }
        public override bool Equals(object other) { return other is AccountID_t && Equals((AccountID_t)other); }
        public bool Equals(AccountID_t other) { return m_AccountID == other.m_AccountID; }
        public override int GetHashCode() { return m_AccountID.GetHashCode(); }
        public static bool operator ==(AccountID_t x, AccountID_t y) { return x.m_AccountID == y.m_AccountID; }
        public static bool operator !=(AccountID_t x, AccountID_t y) { return x.m_AccountID != y.m_AccountID; }
    }

    /// <summary>
    /// Only the raw 64-bit constructor is given here; Steamworks.NET's other constructors, Nil
    /// value and validity checks are absent.
    /// </summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        /// <summary>The low 32 bits of the 64-bit id.</summary>
        public AccountID_t GetAccountID()
        {
            return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFul));
        }

        public override string ToString() { return m_SteamID.ToString(); }
        public override bool Equals(object other) { return other is CSteamID && Equals((CSteamID)other); }
        public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
        public static bool operator !=(CSteamID x, CSteamID y) { return x.m_SteamID != y.m_SteamID; }
    }

    /// <summary>
    /// Steamworks.NET also defines PublishedFileId_t.Invalid as 0; this stub has no such value.
    /// </summary>
    public struct PublishedFileId_t : IEquatable<PublishedFileId_t>
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }

        public override string ToString() { return m_PublishedFileId.ToString(); }
        public override bool Equals(object other) { return other is PublishedFileId_t && Equals((PublishedFileId_t)other); }
        public bool Equals(PublishedFileId_t other) { return m_PublishedFileId == other.m_PublishedFileId; }
        public override int GetHashCode() { return m_PublishedFileId.GetHashCode(); }
        public static bool operator ==(PublishedFileId_t x, PublishedFileId_t y) { return x.m_PublishedFileId == y.m_PublishedFileId; }
        public static bool operator !=(PublishedFileId_t x, PublishedFileId_t y) { return x.m_PublishedFileId != y.m_PublishedFileId; }
        public static explicit operator PublishedFileId_t(ulong value) { return new PublishedFileId_t(value); }
        public static explicit operator ulong(PublishedFileId_t that) { return that.m_PublishedFileId; }
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public override string ToString() { return m_SteamAPICall.ToString(); }
        public override bool Equals(object other) { return other is SteamAPICall_t && Equals((SteamAPICall_t)other); }
        public bool Equals(SteamAPICall_t other) { return m_SteamAPICall == other.m_SteamAPICall; }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall == y.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y) { return x.m_SteamAPICall != y.m_SteamAPICall; }
    }

    public struct UGCQueryHandle_t : IEquatable<UGCQueryHandle_t>
    {
        public static readonly UGCQueryHandle_t Invalid = new UGCQueryHandle_t(0xffffffffffffffff);
        public ulong m_UGCQueryHandle;

        public UGCQueryHandle_t(ulong value)
        {
            m_UGCQueryHandle = value;
        }

        public override string ToString() { return m_UGCQueryHandle.ToString(); }
        public override bool Equals(object other) { return other is UGCQueryHandle_t && Equals((UGCQueryHandle_t)other); }
        public bool Equals(UGCQueryHandle_t other) { return m_UGCQueryHandle == other.m_UGCQueryHandle; }
        public override int GetHashCode() { return m_UGCQueryHandle.GetHashCode(); }
        public static bool operator ==(UGCQueryHandle_t x, UGCQueryHandle_t y) { return x.m_UGCQueryHandle == y.m_UGCQueryHandle; }
        public static bool operator !=(UGCQueryHandle_t x, UGCQueryHandle_t y) { return x.m_UGCQueryHandle != y.m_UGCQueryHandle; }
    }

    /// <summary>
    /// Steamworks.NET gives this struct an Invalid value, IEquatable and equality operators; here
    /// == does not compile, and Equals uses the default value-type rule.
    /// </summary>
    public struct UGCHandle_t
    {
        public ulong m_UGCHandle;

        public UGCHandle_t(ulong value)
        {
            m_UGCHandle = value;
        }

        public override string ToString() { return m_UGCHandle.ToString(); }
    }
}
