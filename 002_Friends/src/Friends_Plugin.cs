/*
 * Wraps objects from the native Friends library that page through a player's social relationships.
 * XboxSocialRelationshipResult holds a native pointer, and its properties call the matching
 * imported function on every read, except Items, which wraps the native list once and caches it.
 * GetNextAsync passes an async op's handle as userData, along with a static thunk, to the native
 * request. When the next page arrives, the thunk finds that op, completes it with the new native
 * result and frees the handle. The list and relationship wrappers only hold pointers and release
 * nothing themselves.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityPlugin;
using m_s32 = System.Int32;
using m_s64 = System.Int64;
using m_u8 = System.Byte;
using m_u32 = System.UInt32;
using m_string = System.String;
using m_datetime = System.DateTime;
using UnityAOT;

namespace Friends
{
    public delegate void OnAsyncFriendsListOperationComplete(m_s32 userId, m_s32 type);

    /// <summary>
    /// Fixes the calling convention a native caller must use when this delegate is marshalled as a
    /// function pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall)]
    public delegate void OnAsyncOpComplete(int result, int resultCode);

    public enum XboxOneAccountTier : int
    {
        Unknown = 0,
        NewUser = 1,
        Silver = 2,
        Gold = 3,
        FamilyGold = 4
    };

    /// <summary>
    /// A plain struct keeps its fields in declaration order, so the native side can fill it; the
    /// text fields arrive as raw pointers and must be marshalled before use.
    /// </summary>
    public struct _FriendProfile
    {
        public System.IntPtr ApplicationDisplayName;
        public System.IntPtr ApplicationDisplayPictureResizeUri;
        public System.IntPtr DisplayPictureUri;
        public System.IntPtr GameDisplayName;
        public System.IntPtr GameDisplayPictureResizeUri;
        public System.IntPtr Gamertag;
        public System.IntPtr PublicGamerPictureUri;
        public System.IntPtr XboxUserId;
        public System.IntPtr Gamerscore;
        public m_s32 OwnerUserId;
    }

    public class XboxSocialRelationshipResult : IWrappedObject, System.IDisposable
    {
        private System.IntPtr m_Self = System.IntPtr.Zero;
        private XboxSocialRelationshipList m_Items = null;
        /// <summary>
        /// The first read fetches and wraps the native list; later reads return that same cached
        /// wrapper, even after Dispose has cleared m_Self.
        /// </summary>
        public XboxSocialRelationshipList Items { get { if (m_Items == null) { m_Items = new XboxSocialRelationshipList(XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Items(m_Self)); } return m_Items; } }
        public m_u32 TotalCount { get { return XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_TotalCount(m_Self); } }
        /// <summary>
        /// The native call answers an integer, and only exactly 1 counts as more pages.
        /// </summary>
        public bool HasNext { get { return (XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_HasNext(m_Self) == 1); } }
        /// <summary>
        /// Held in a static field so the delegate is not collected while native code may still call
        /// through its function pointer.
        /// </summary>
        private static UnityAOT.ObjectResultCallback gObjectGetNextAsyncThunk = new UnityAOT.ObjectResultCallback(ObjectGetNextAsyncThunk);
        public GetObjectAsyncOp<XboxSocialRelationshipResult> GetNextAsync(m_u32 maxItems, GetObjectAsyncOp<XboxSocialRelationshipResult>.GetObjectAsyncCallback callback = null)
        {
            GetObjectAsyncOp<XboxSocialRelationshipResult> op = new GetObjectAsyncOp<XboxSocialRelationshipResult>(callback);
            // The op's handle travels as userData so the thunk can find this op again; Validate
            // receives the native answer on whether the request started.
            return op.Validate(XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_GetNextAsync(m_Self, maxItems, gObjectGetNextAsyncThunk, op.GetHandle()));
        }

        public XboxSocialRelationshipResult(System.IntPtr self) { SetNativePtr(self); }
        /// <summary>
        /// Leaves no native object attached; SetNativePtr can supply one later.
        /// </summary>
        public XboxSocialRelationshipResult() { m_Self = System.IntPtr.Zero; }
        public void SetNativePtr(System.IntPtr self) { m_Self = self; }
        public System.IntPtr GetNativePtr() { return m_Self; }
        /// <summary>
        /// Releases the native object if the caller never called Dispose.
        /// </summary>
        ~XboxSocialRelationshipResult() { Dispose(); }
        public void Dispose()
        {
            // A zero pointer means no native object, so nothing is released; the pointer is cleared
            // once released, so a second Dispose or the finalizer releases nothing again.
            if (m_Self != System.IntPtr.Zero)
            {
                XboxSocialRelationshipResultPlugin.XboxSocialRelationshipResult_Dispose(m_Self);
                m_Self = System.IntPtr.Zero;
            }
            // Once released, the finalizer has no further work, so it is skipped.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The attribute and the static method let AOT-compiled code hand this method to native
        /// code as a callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetNextAsyncThunk(m_u32 result, System.IntPtr lresult, System.IntPtr userData)
        {
            try {
                // A handle that no longer maps to a live op yields null, and the result is then
                // ignored.
                var op = AsyncOp<GetObjectAsyncOp<XboxSocialRelationshipResult>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    // Freed only after Complete, so the op stays reachable while its callback
                    // runs.
                    op.FreeHandle();
                }
            } catch(System.Exception ex) {
                Log.LogCallbackException(Utils.FormatException(ex));
            }
        }
    }

    /// <summary>
    /// One relationship of a page, named by the Xbox user id of the other player.
    /// </summary>
    public class XboxSocialRelationship
    {
        private System.IntPtr m_Self = System.IntPtr.Zero;
        /// <summary>
        /// Read from native memory on every access; PtrToStringUni copies the UTF-16 text into a
        /// new managed string.
        /// </summary>
        public m_string XboxUserId { get { return Marshal.PtrToStringUni(XboxSocialRelationshipPlugin.XboxSocialRelationship_XboxUserId(m_Self)); } }

        public XboxSocialRelationship(System.IntPtr self) { m_Self = self; }
    }

    /// <summary>
    /// The relationships of one page, owned by the result that answered them.
    /// </summary>
    public class XboxSocialRelationshipList
    {
        private System.IntPtr m_Self = System.IntPtr.Zero;
        public m_s32 Length { get { return XboxSocialRelationshipListPlugin.XboxSocialRelationshipList_Length(m_Self); } }
        /// <summary>
        /// Each index read builds a new wrapper, and the index goes to native code unchecked.
        /// </summary>
        public XboxSocialRelationship this[m_s32 index] { get { return new XboxSocialRelationship(XboxSocialRelationshipListPlugin.XboxSocialRelationshipList_GetAt(m_Self, index)); } }

        public XboxSocialRelationshipList(System.IntPtr self) { m_Self = self; }
    }

    public class XboxSocialRelationshipResultPlugin
    {
        [DllImport("Friends")]
        public static extern System.IntPtr XboxSocialRelationshipResult_Items(System.IntPtr self);

        [DllImport("Friends")]
        public static extern m_u32 XboxSocialRelationshipResult_TotalCount(System.IntPtr self);

        [DllImport("Friends")]
        public static extern m_s32 XboxSocialRelationshipResult_HasNext(System.IntPtr self);

        /// <summary>
        /// Answers whether the request started; only then does the native side call callback,
        /// with userData, once the next page is there.
        /// </summary>
        [DllImport("Friends")]
        public static extern bool XboxSocialRelationshipResult_GetNextAsync(System.IntPtr self, m_u32 maxItems, UnityAOT.ObjectResultCallback callback, System.IntPtr userData);

        [DllImport("Friends")]
        public static extern void XboxSocialRelationshipResult_Dispose(System.IntPtr self);
    }

    public class XboxSocialRelationshipListPlugin
    {
        [DllImport("Friends")]
        public static extern m_s32 XboxSocialRelationshipList_Length(System.IntPtr self);

        [DllImport("Friends")]
        public static extern System.IntPtr XboxSocialRelationshipList_GetAt(System.IntPtr self, m_s32 index);
    }

    public class XboxSocialRelationshipPlugin
    {
        [DllImport("Friends")]
        public static extern System.IntPtr XboxSocialRelationship_XboxUserId(System.IntPtr self);
    }
}
