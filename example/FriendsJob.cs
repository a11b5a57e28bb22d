/*
 * Prints a player's relationships with the given user ids, page by page. Run checks the arguments
 * and fetches the first page. PrintPage prints a page's user ids, asks for the next page when
 * there is one, and prints that page from the completion callback, so pages chain until one has no
 * next page or a request fails.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Friends;

static class FriendsJob
{
    // The social service stand-in's own entry: the player's relationships with these users, and
    // the first page of them.
    [DllImport("Friends")]
    static extern IntPtr FriendsStub_GetSocialRelationships([In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] xboxUserIds, int count, uint pageSize);

    // friends <page size> <xuid>...
    public static int Run(string[] args)
    {
        uint pageSize = 0;
        // A page size that does not parse or is zero, or a call with no user id after it, ends
        // with exit code 2, the usage error.
        if (args.Length < 2 || !uint.TryParse(args[0], out pageSize) || pageSize == 0)
        {
            Console.Error.WriteLine("usage: friends <page size> <xuid>..., with a page size above 0 and at least one Xbox user id");
            return 2;
        }
        string[] xboxUserIds = args[1..];
        var first = new XboxSocialRelationshipResult(FriendsStub_GetSocialRelationships(xboxUserIds, xboxUserIds.Length, pageSize));
        Console.WriteLine($"{first.TotalCount} relationships");
        PrintPage(first, pageSize, 1);
        return 0;
    }

    static void PrintPage(XboxSocialRelationshipResult page, uint pageSize, int number)
    {
        XboxSocialRelationshipList items = page.Items;
        Console.WriteLine($"page {number}: {string.Join(" ", Enumerable.Range(0, items.Length).Select(i => items[i].XboxUserId))}");
        if (page.HasNext)
        {
            page.GetNextAsync(pageSize, (next, op) => { if (op.Success) PrintPage(next, pageSize, number + 1); });
        }
        // Each page is released only after its next page has been asked for.
        page.Dispose();
    }
}
