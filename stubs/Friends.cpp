// Stand-in for the native "Friends" library: the console's social service, which is not on this
// machine. Its own entry FriendsStub_GetSocialRelationships plays the host: it makes the player's
// relationships from the Xbox user ids it is given and answers the first page of them. A page is
// also the list that its Items answers; a relationship is the Xbox user id that names it.
#include <algorithm>
#include <cstdint>
#include <memory>
#include <string>
#include <vector>

typedef void (*ObjectResultCallback)(uint32_t result, void* lresult, void* userData);

struct Page
{
    std::shared_ptr<std::vector<std::u16string>> relationships;
    size_t start;
    size_t count;
};

static Page* MakePage(const std::shared_ptr<std::vector<std::u16string>>& relationships, size_t start, uint32_t maxItems)
{
    return new Page{ relationships, start, std::min<size_t>(maxItems, relationships->size() - start) };
}

extern "C" {

void* XboxSocialRelationshipResult_Items(Page* self)
{
    return self;
}

uint32_t XboxSocialRelationshipResult_TotalCount(Page* self)
{
    return uint32_t(self->relationships->size());
}

int XboxSocialRelationshipResult_HasNext(Page* self)
{
    return self->start + self->count < self->relationships->size() ? 1 : 0;
}

int XboxSocialRelationshipResult_GetNextAsync(Page* self, uint32_t maxItems, ObjectResultCallback callback, void* userData)
{
    if (!XboxSocialRelationshipResult_HasNext(self))
    {
        return 0;
    }
    callback(0, MakePage(self->relationships, self->start + self->count, maxItems), userData);
    return 1;
}

void XboxSocialRelationshipResult_Dispose(Page* self)
{
    delete self;
}

int XboxSocialRelationshipList_Length(Page* self)
{
    return int(self->count);
}

void* XboxSocialRelationshipList_GetAt(Page* self, int index)
{
    return index >= 0 && size_t(index) < self->count ? &(*self->relationships)[self->start + index] : nullptr;
}

const char16_t* XboxSocialRelationship_XboxUserId(std::u16string* self)
{
    return self ? self->c_str() : nullptr;
}

void* FriendsStub_GetSocialRelationships(const char16_t** xboxUserIds, int count, uint32_t pageSize)
{
    auto relationships = std::make_shared<std::vector<std::u16string>>(xboxUserIds, xboxUserIds + count);
    return MakePage(relationships, 0, pageSize);
}

}
