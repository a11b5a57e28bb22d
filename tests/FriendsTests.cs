/*
 * Checks paging through relationship results. FirstPage fetches a first page through the native
 * library's own entry, and UserIds reads a page's user ids. The tests follow GetNextAsync page by
 * page, ask past the last page, and throw from a completion callback, relying on the callback
 * running before GetNextAsync returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Friends;
using UnityAOT;
using Xunit;

public class FriendsTests
{
    // The social service stand-in's own entry: the player's relationships and their first page.
    [DllImport("Friends")]
    static extern IntPtr FriendsStub_GetSocialRelationships([In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xboxUserIds, int count, uint pageSize);

    static XboxSocialRelationshipResult FirstPage(uint pageSize, params string[] xboxUserIds)
    {
        return new XboxSocialRelationshipResult(FriendsStub_GetSocialRelationships(xboxUserIds, xboxUserIds.Length, pageSize));
    }

    static string[] UserIds(XboxSocialRelationshipResult page)
    {
        return Enumerable.Range(0, page.Items.Length).Select(i => page.Items[i].XboxUserId).ToArray();
    }

    [Fact]
    public void PagesThroughEveryRelationshipWithGetNextAsync()
    {
        // Five ids in pages of two give [101, 102], [103, 104], [105], and every page reports the
        // total of 5.
        XboxSocialRelationshipResult page = FirstPage(2, "101", "102", "103", "104", "105");
        var pages = new List<string[]> { UserIds(page) };
        Assert.Equal(5u, page.TotalCount);
        while (page.HasNext)
        {
            XboxSocialRelationshipResult next = null;
            GetObjectAsyncOp<XboxSocialRelationshipResult> completed = null;
            var op = page.GetNextAsync(2, (obj, doneOp) => { next = obj; completed = doneOp; });
            // The callback has already run when GetNextAsync returns, and it got the same op that
            // was returned.
            Assert.Same(op, completed);
            Assert.True(op.IsComplete && op.Success);
            Assert.NotEqual(IntPtr.Zero, next.GetNativePtr());
            Assert.Equal(5u, next.TotalCount);
            pages.Add(UserIds(next));
            page.Dispose();
            // Released once: neither a second Dispose nor the finalizer reaches the native page again.
            Assert.Equal(IntPtr.Zero, page.GetNativePtr());
            page = next;
        }
        Assert.Equal(new[] { new[] { "101", "102" }, new[] { "103", "104" }, new[] { "105" } }, pages);
    }

    [Fact]
    public void GetNextAsyncOnTheLastPageFailsWithoutACallback()
    {
        XboxSocialRelationshipResult first = FirstPage(2, "101", "102", "103");
        XboxSocialRelationshipResult last = null;
        first.GetNextAsync(2, (obj, op) => last = obj);
        Assert.False(last.HasNext);

        bool called = false;
        var failed = last.GetNextAsync(2, (obj, op) => called = true);
        // The op comes back complete and failed, as Validate ends an op whose native call did not
        // start, and the callback never runs.
        Assert.True(failed.IsComplete);
        Assert.False(failed.Success);
        Assert.False(called);

        // Asking the first page again still succeeds, with no callback given.
        var again = first.GetNextAsync(2);
        Assert.True(again.IsComplete && again.Success);
    }

    [Fact]
    public void AThrowingCallbackIsCaughtByTheThunkAndLogged()
    {
        XboxSocialRelationshipResult first = FirstPage(1, "101", "102");
        var op = first.GetNextAsync(1, (obj, doneOp) => throw new InvalidOperationException("page callback failed"));
        // Complete sets Success before calling the callback, so the throw leaves it true.
        Assert.True(op.Success);
        // The log is read through the video library's entry, so the friends thunk's text reaches
        // that same log; it begins with the exception's type and message.
        string logged = Marshal.PtrToStringUni(HardwareVideoTests.HardwareVideoStub_LastLogged());
        Assert.StartsWith("System.InvalidOperationException: page callback failed", logged);
    }
}
