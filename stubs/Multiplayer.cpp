// Stand-in for the native "Multiplayer" library: the console's multiplayer service, a game's
// server that is not on this machine. It keeps the lobby and game sessions, their members and the
// events of each call in this process, so that every answer is computed from the calls made.
// Every handle an entry answers is a Handle, released by its matching _Dispose.
//
// The codes it uses:
//   event types:     the EventType enum below, in its order from 0
//   session types:   0 none, 1 lobby, 2 game
//   match status:    0 none, 1 searching, 2 completed, 3 canceled, 4 failed (Multiplayer.MatchStatus)
//   joinability:     0 none, 1 joinable by friends, 2 invite only, 3 disable while game in
//                    progress, 4 closed (UnityPlugin.Joinability), kept as it is set
//   member status:   0 inactive, 1 active (in the lobby or the game)
//   initialization failure cause, of a match: 0 none, 1 matchmaking
//   error code:      kInvalidArgument, for a call that can't be done; 0 for every other
#include <algorithm>
#include <cstdint>
#include <map>
#include <memory>
#include <string>
#include <vector>

using std::make_shared;
using std::shared_ptr;
using std::u16string;
using std::vector;

enum EventType
{
    UserAdded, UserRemoved, MemberJoined, MemberLeft, HostChanged, JoinLobbyCompleted,
    SessionPropertyChanged, MemberPropertyChanged, LocalMemberConnectionAddressWriteCompleted,
    JoinabilityStateChanged, PerformQosMeasurements, FindMatchCompleted, JoinGameCompleted,
    LeaveGameCompleted, InviteSent, TournamentRegistrationStateChanged, TournamentGameSessionReady
};
enum SessionType { NoSession, LobbySession, GameSession };
enum MatchStatus { MatchNone, MatchSearching, MatchCompleted, MatchCanceled, MatchFailed };
enum MemberStatus { Inactive, Active };
enum FailureCause { NoFailure, MatchmakingFailure };
static const int kInvalidArgument = int(0x80070057);

typedef std::map<u16string, u16string> Map;

struct Member
{
    uint32_t id;
    u16string xboxUserId, gamertag, connectionAddress, deviceToken;
    bool local, inLobby, inGame;
    Map properties;
};
typedef shared_ptr<Member> MemberPtr;

struct Session
{
    int type;
    u16string correlationId, reference, constants;
    vector<MemberPtr> members;
    MemberPtr host;
    Map properties;
};

struct Event
{
    int type, sessionType, errorCode;
    uint64_t context;
    u16string errorMessage, xboxUserId, properties;
    vector<MemberPtr> members;
    MemberPtr member;
    uint32_t status = 0, cause = 0;     // match status and failure cause, or registration state and reason
    uint64_t startTime = 0;
    shared_ptr<Map> addressToDeviceTokens;
};

struct Handle
{
    shared_ptr<Session> session;
    MemberPtr member;
    shared_ptr<Event> event;
    vector<MemberPtr> members;
    vector<shared_ptr<Event>> events;
    shared_ptr<Map> map;
    size_t position = 0;
    u16string text;
};

struct Manager
{
    shared_ptr<Session> lobby, game;
    vector<shared_ptr<Event>> events;
    int matchStatus = MatchNone, joinability = 0;
    bool autoFill = false;
    int64_t estimatedWaitTime = 0;
    u16string hopper;
    uint32_t sessionCount = 0, memberCount = 0;
};
static Manager gManager;

static const char16_t kLocalDevice[] = u"this-device";
static const char16_t kRemoteDevice[] = u"other-device";

static u16string Str(const char16_t* text) { return text ? text : u""; }
static u16string Num(long long n) { std::string s = std::to_string(n); return u16string(s.begin(), s.end()); }
static Handle& HandleOf(void* self) { return *static_cast<Handle*>(self); }
static Session& SessionOf(void* self) { return *HandleOf(self).session; }
static Member& MemberOf(void* self) { return *HandleOf(self).member; }
static Event& EventOf(void* self) { return *HandleOf(self).event; }
static void* Wrap(Handle handle) { return new Handle(std::move(handle)); }
static void* MemberHandle(const MemberPtr& member) { return member ? Wrap({ .member = member }) : nullptr; }
static const char16_t* Text(void* self, const u16string& text) { return (HandleOf(self).text = text).c_str(); }

static u16string Json(const Map& map)
{
    u16string json;
    for (auto& property : map)
    {
        json += (json.empty() ? u"{\"" : u",\"") + property.first + u"\":" + property.second;
    }
    return json.empty() ? u"{}" : json + u"}";
}

static shared_ptr<Event> Raise(int type, int sessionType, uint64_t context = 0)
{
    auto event = make_shared<Event>(Event{ type, sessionType, 0, context });
    gManager.events.push_back(event);
    return event;
}

static void Fail(Event& event, const char16_t* why)
{
    event.errorCode = kInvalidArgument;
    event.errorMessage = why;
}

static shared_ptr<Session> NewSession(int type, const u16string& templateName, const u16string& name)
{
    u16string number = Num(++gManager.sessionCount);
    u16string sessionName = name.empty() ? (type == LobbySession ? u"lobby-" : u"game-") + number : name;
    return make_shared<Session>(Session{ type, u"correlation-" + number, templateName + u"/" + sessionName,
        u"{\"sessionTemplateName\":\"" + templateName + u"\"}" });
}

static MemberPtr NewMember(const u16string& xboxUserId, bool local)
{
    uint32_t id = ++gManager.memberCount;
    return make_shared<Member>(Member{ id, xboxUserId, u"Player " + xboxUserId,
        local ? u"" : u"remote-address-" + Num(id), local ? kLocalDevice : kRemoteDevice, local, false, false });
}

static MemberPtr Find(const Session& session, const u16string& xboxUserId)
{
    for (auto& member : session.members)
    {
        if (member->xboxUserId == xboxUserId)
        {
            return member;
        }
    }
    return nullptr;
}

static void SetHost(Session& session, const MemberPtr& host, uint64_t context)
{
    if (session.host != host)
    {
        session.host = host;
        Raise(HostChanged, session.type, context)->member = host;
    }
}

static void Join(Session& session, const vector<MemberPtr>& members)
{
    for (auto& member : members)
    {
        session.members.push_back(member);
        (session.type == LobbySession ? member->inLobby : member->inGame) = true;
    }
    Raise(MemberJoined, session.type)->members = members;
    if (!session.host && !session.members.empty())
    {
        SetHost(session, session.members[0], 0);
    }
}

static void Leave(Session& session, const vector<MemberPtr>& members)
{
    for (auto& member : members)
    {
        std::erase(session.members, member);
        (session.type == LobbySession ? member->inLobby : member->inGame) = false;
    }
    Raise(MemberLeft, session.type)->members = members;
    if (std::find(members.begin(), members.end(), session.host) != members.end())
    {
        session.host = nullptr;
        if (!session.members.empty())
        {
            SetHost(session, session.members[0], 0);
        }
    }
}

// Raises the event of a call for a local user, with that user's lobby member, or fails the event
// when the user is not one.
static shared_ptr<Event> LocalMemberEvent(void* self, int userId, int type, uint64_t context)
{
    auto event = Raise(type, SessionOf(self).type, context);
    event->xboxUserId = Num(userId);
    event->member = Find(SessionOf(self), event->xboxUserId);
    if (!event->member)
    {
        Fail(*event, u"the user is not a lobby member");
    }
    return event;
}

static void MemberPropertyChange(Event& event)
{
    event.properties = Json(event.member->properties);
}

static void JoinLocalUser(Session& session, const u16string& xboxUserId)
{
    if (!Find(session, xboxUserId))
    {
        Join(session, { NewMember(xboxUserId, true) });
    }
}

static void SetProperty(Session& session, const char16_t* name, const char16_t* valueJson, uint64_t context)
{
    session.properties[Str(name)] = Str(valueJson);
    Raise(SessionPropertyChanged, session.type, context)->properties = Json(session.properties);
}

static void JoinLobby(const char16_t* handleId, const vector<u16string>& xboxUserIds)
{
    for (auto& xboxUserId : xboxUserIds)
    {
        auto event = Raise(JoinLobbyCompleted, LobbySession);
        event->xboxUserId = xboxUserId;
        if (Str(handleId).empty())
        {
            Fail(*event, u"the handle id is empty");
        }
        else
        {
            JoinLocalUser(*gManager.lobby, xboxUserId);
        }
    }
}

static void StartGame(const u16string& templateName, const u16string& name, const vector<MemberPtr>& members)
{
    gManager.game = NewSession(GameSession, templateName, name);
    Join(*gManager.game, members);
}

static void CompleteMatch()
{
    vector<MemberPtr> members = gManager.lobby->members;
    if (gManager.autoFill)
    {
        members.push_back(NewMember(Num(9000000000LL + gManager.memberCount + 1), false));
    }
    auto tokens = make_shared<Map>();
    for (auto& member : members)
    {
        (*tokens)[member->connectionAddress] = member->deviceToken;
    }
    Raise(PerformQosMeasurements, GameSession)->addressToDeviceTokens = tokens;
    StartGame(gManager.hopper, u"", members);
    gManager.matchStatus = MatchCompleted;
    gManager.estimatedWaitTime = 0;
    Raise(FindMatchCompleted, GameSession)->status = MatchCompleted;
}

#define DISPOSE(Name) void Name##_Dispose(void* self) { delete &HandleOf(self); }

#define MEMBER_LIST(Name) \
    uint32_t Name##_Length(void* self) { return uint32_t(HandleOf(self).members.size()); } \
    void* Name##_GetAt(void* self, uint32_t idx) { return idx < HandleOf(self).members.size() ? MemberHandle(HandleOf(self).members[idx]) : nullptr; } \
    DISPOSE(Name)

#define SESSION(Name) \
    const char16_t* Name##_CorrelationId(void* self) { return SessionOf(self).correlationId.c_str(); } \
    const char16_t* Name##_SessionReference(void* self) { return SessionOf(self).reference.c_str(); } \
    void* Name##_Members(void* self) { return Wrap({ .members = SessionOf(self).members }); } \
    MEMBER_LIST(Name##_Members) \
    void* Name##_Host(void* self) { return MemberHandle(SessionOf(self).host); } \
    const char16_t* Name##_Properties(void* self) { return Text(self, Json(SessionOf(self).properties)); } \
    const char16_t* Name##_SessionConstants(void* self) { return SessionOf(self).constants.c_str(); } \
    DISPOSE(Name) \
    int Name##_IsHost(void* self, const char16_t* xboxUserId) { return SessionOf(self).host && SessionOf(self).host->xboxUserId == Str(xboxUserId); } \
    void Name##_SetProperties(void* self, const char16_t* name, const char16_t* valueJson, uint64_t context) { SetProperty(SessionOf(self), name, valueJson, context); } \
    void Name##_SetSynchronizedProperties(void* self, const char16_t* name, const char16_t* valueJson, uint64_t context) { SetProperty(SessionOf(self), name, valueJson, context); } \
    void Name##_SetSynchronizedHost(void* self, void* gameHost, uint64_t context) { SetHost(SessionOf(self), HandleOf(gameHost).member, context); }

extern "C" {

void MultiplayerManager_Initialize(const char16_t* lobbySessionTemplateName)
{
    gManager = Manager();
    gManager.lobby = NewSession(LobbySession, Str(lobbySessionTemplateName), u"");
}

void MultiplayerManager_FindMatch(const char16_t* hopperName, const char16_t* attributes, int64_t timeoutTicks)
{
    if (Str(hopperName).empty())
    {
        gManager.matchStatus = MatchFailed;
        auto event = Raise(FindMatchCompleted, GameSession);
        event->status = MatchFailed;
        event->cause = MatchmakingFailure;
        Fail(*event, u"the hopper name is empty");
        return;
    }
    gManager.hopper = hopperName;
    gManager.matchStatus = MatchSearching;
    gManager.estimatedWaitTime = timeoutTicks / 2;
}

void MultiplayerManager_CancelMatch()
{
    if (gManager.matchStatus == MatchSearching)
    {
        gManager.matchStatus = MatchCanceled;
        gManager.estimatedWaitTime = 0;
        Raise(FindMatchCompleted, GameSession)->status = MatchCanceled;
    }
}

void MultiplayerManager_JoinLobby(const char16_t* handleId, int userId)
{
    JoinLobby(handleId, { Num(userId) });
}

void MultiplayerManager_JoinLobbyFromProtocolActivationUri(const char16_t* uri, int userId)
{
    JoinLobby(uri, { Num(userId) });
}

void MultiplayerManager_JoinLobbyForUsers(const char16_t* handleId, const char16_t** userXuids, int numUserXuids)
{
    JoinLobby(handleId, vector<u16string>(userXuids, userXuids + numUserXuids));
}

void MultiplayerManager_JoinLobbyFromProtocolActivationUriForUsers(const char16_t* uri, const char16_t** userXuids, int numUserXuids)
{
    JoinLobby(uri, vector<u16string>(userXuids, userXuids + numUserXuids));
}

void MultiplayerManager_InvitePartyToGame()
{
    Raise(InviteSent, GameSession);
}

void MultiplayerManager_JoinGameFromLobby(const char16_t* sessionTemplateName)
{
    StartGame(Str(sessionTemplateName), u"", gManager.lobby->members);
    Raise(JoinGameCompleted, GameSession);
}

void MultiplayerManager_JoinGame(const char16_t* sessionName, const char16_t* sessionTemplateName)
{
    StartGame(Str(sessionTemplateName), Str(sessionName), gManager.lobby->members);
    Raise(JoinGameCompleted, GameSession);
}

void MultiplayerManager_LeaveGame()
{
    if (gManager.game)
    {
        Leave(*gManager.game, vector<MemberPtr>(gManager.game->members));
        gManager.game.reset();
        Raise(LeaveGameCompleted, GameSession);
    }
}

// Completes a pending match, then answers what happened since the last call, and starts anew.
void* MultiplayerManager_DoWork()
{
    if (gManager.matchStatus == MatchSearching)
    {
        CompleteMatch();
    }
    return Wrap({ .events = std::move(gManager.events) });
}

void MultiplayerManager_SetJoinInProgress(int joinability)
{
    gManager.joinability = joinability;
    Raise(JoinabilityStateChanged, LobbySession);
}

int MultiplayerManager_MatchStatus() { return gManager.matchStatus; }
int64_t MultiplayerManager_EstimatedMatchWaitTime() { return gManager.estimatedWaitTime; }
void* MultiplayerManager_LobbySession() { return gManager.lobby ? Wrap({ .session = gManager.lobby }) : nullptr; }
void* MultiplayerManager_GameSession() { return gManager.game ? Wrap({ .session = gManager.game }) : nullptr; }
int MultiplayerManager_Joinability() { return gManager.joinability; }
int MultiplayerManager_AutoFillMembersDuringMatchmaking() { return gManager.autoFill; }
void MultiplayerManager_SetAutoFillMembersDuringMatchmaking(bool val) { gManager.autoFill = val; }

SESSION(MultiplayerLobbySession)
SESSION(MultiplayerGameSession)

void* MultiplayerLobbySession_LocalMembers(void* self)
{
    Handle handle;
    for (auto& member : SessionOf(self).members)
    {
        if (member->local)
        {
            handle.members.push_back(member);
        }
    }
    return Wrap(std::move(handle));
}
MEMBER_LIST(MultiplayerLobbySession_LocalMembers)

void MultiplayerLobbySession_AddLocalUser(void* self, int userId)
{
    Raise(UserAdded, LobbySession)->xboxUserId = Num(userId);
    JoinLocalUser(SessionOf(self), Num(userId));
}

void MultiplayerLobbySession_RemoveLocalUser(void* self, int userId)
{
    auto event = LocalMemberEvent(self, userId, UserRemoved, 0);
    if (event->member)
    {
        Leave(SessionOf(self), { event->member });
    }
}

void MultiplayerLobbySession_SetLocalMemberProperties(void* self, int userId, const char16_t* name, const char16_t* valueJson, uint64_t context)
{
    auto event = LocalMemberEvent(self, userId, MemberPropertyChanged, context);
    if (event->member)
    {
        event->member->properties[Str(name)] = Str(valueJson);
        MemberPropertyChange(*event);
    }
}

void MultiplayerLobbySession_DeleteLocalMemberProperties(void* self, int userId, const char16_t* name, uint64_t context)
{
    auto event = LocalMemberEvent(self, userId, MemberPropertyChanged, context);
    if (event->member)
    {
        event->member->properties.erase(Str(name));
        MemberPropertyChange(*event);
    }
}

void MultiplayerLobbySession_SetLocalMemberConnectionAddress(void* self, int userId, const char16_t* connectionAddress, uint64_t context)
{
    auto event = LocalMemberEvent(self, userId, LocalMemberConnectionAddressWriteCompleted, context);
    if (event->member)
    {
        event->member->connectionAddress = Str(connectionAddress);
    }
}

void MultiplayerLobbySession_InviteFriends(void* self, int userId, const char16_t* contextStringId, const char16_t* customActivationContext)
{
    LocalMemberEvent(self, userId, InviteSent, 0);
}

int MultiplayerEvent_ErrorCode(void* self) { return EventOf(self).errorCode; }
const char16_t* MultiplayerEvent_ErrorMessage(void* self) { return EventOf(self).errorMessage.c_str(); }
uint32_t MultiplayerEvent_EventType(void* self) { return EventOf(self).type; }
uint32_t MultiplayerEvent_SessionType(void* self) { return EventOf(self).sessionType; }
uint64_t MultiplayerEvent_Context(void* self) { return EventOf(self).context; }
DISPOSE(MultiplayerEvent)

#define EVENT_ARGS(Kind) \
    void* MultiplayerEvent_##Kind##EventArgs(void* self) { return EventOf(self).type == Kind ? Wrap({ .event = HandleOf(self).event }) : nullptr; } \
    DISPOSE(Kind##EventArgs)

EVENT_ARGS(UserAdded)
EVENT_ARGS(UserRemoved)
EVENT_ARGS(MemberJoined)
EVENT_ARGS(MemberLeft)
EVENT_ARGS(HostChanged)
EVENT_ARGS(JoinLobbyCompleted)
EVENT_ARGS(SessionPropertyChanged)
EVENT_ARGS(MemberPropertyChanged)
EVENT_ARGS(PerformQosMeasurements)
EVENT_ARGS(FindMatchCompleted)
EVENT_ARGS(TournamentRegistrationStateChanged)
EVENT_ARGS(TournamentGameSessionReady)

const char16_t* UserAddedEventArgs_XboxUserId(void* self) { return EventOf(self).xboxUserId.c_str(); }
const char16_t* UserRemovedEventArgs_XboxUserId(void* self) { return EventOf(self).xboxUserId.c_str(); }
const char16_t* JoinLobbyCompletedEventArgs_InvitedXboxUserId(void* self) { return EventOf(self).xboxUserId.c_str(); }
void* MemberJoinedEventArgs_Members(void* self) { return Wrap({ .members = EventOf(self).members }); }
MEMBER_LIST(MemberJoinedEventArgs_Members)
void* MemberLeftEventArgs_Members(void* self) { return Wrap({ .members = EventOf(self).members }); }
MEMBER_LIST(MemberLeftEventArgs_Members)
void* HostChangedEventArgs_HostMember(void* self) { return MemberHandle(EventOf(self).member); }
void* MemberPropertyChangedEventArgs_Member(void* self) { return MemberHandle(EventOf(self).member); }
const char16_t* MemberPropertyChangedEventArgs_Properties(void* self) { return EventOf(self).properties.c_str(); }
const char16_t* SessionPropertyChangedEventArgs_Properties(void* self) { return EventOf(self).properties.c_str(); }
uint32_t FindMatchCompletedEventArgs_MatchStatus(void* self) { return EventOf(self).status; }
uint32_t FindMatchCompletedEventArgs_InitializationFailureCause(void* self) { return EventOf(self).cause; }
uint32_t TournamentRegistrationStateChangedEventArgs_RegistrationState(void* self) { return EventOf(self).status; }
uint32_t TournamentRegistrationStateChangedEventArgs_RegistrationReason(void* self) { return EventOf(self).cause; }
uint64_t TournamentGameSessionReadyEventArgs_StartTime(void* self) { return EventOf(self).startTime; }

// The QoS map, its iterators (at a position) and their key-value pairs (at the same position).
#define QOS(Name) PerformQosMeasurementsEventArgs_AddressToDeviceTokens##Name
void* QOS()(void* self) { return Wrap({ .map = EventOf(self).addressToDeviceTokens }); }
uint32_t QOS(_Length)(void* self) { return uint32_t(HandleOf(self).map->size()); }
const char16_t* QOS(_Lookup)(void* self, const char16_t* key)
{
    auto found = HandleOf(self).map->find(Str(key));
    return found != HandleOf(self).map->end() ? found->second.c_str() : nullptr;
}
int QOS(_HasKey)(void* self, const char16_t* key) { return int(HandleOf(self).map->count(Str(key))); }
DISPOSE(PerformQosMeasurementsEventArgs_AddressToDeviceTokens)
void* QOS(_First)(void* self) { return Wrap({ .map = HandleOf(self).map }); }
int QOS(_Iterator_HasCurrent)(void* self) { return HandleOf(self).position < HandleOf(self).map->size(); }
void* QOS(_Iterator_Current)(void* self) { return QOS(_Iterator_HasCurrent)(self) ? Wrap({ .map = HandleOf(self).map, .position = HandleOf(self).position }) : nullptr; }
int QOS(_Iterator_MoveNext)(void* self)
{
    if (QOS(_Iterator_HasCurrent)(self))
    {
        ++HandleOf(self).position;
    }
    return QOS(_Iterator_HasCurrent)(self);
}
DISPOSE(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator)
const char16_t* QOS(_KeyValuePair_Key)(void* self) { return std::next(HandleOf(self).map->begin(), HandleOf(self).position)->first.c_str(); }
const char16_t* QOS(_KeyValuePair_Value)(void* self) { return std::next(HandleOf(self).map->begin(), HandleOf(self).position)->second.c_str(); }
DISPOSE(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair)

// The stand-in's own entries: the service's tournament events, which no call of the plug-in is behind.
void MultiplayerStub_RaiseTournamentRegistrationStateChanged(uint32_t state, uint32_t reason)
{
    auto event = Raise(TournamentRegistrationStateChanged, LobbySession);
    event->status = state;
    event->cause = reason;
}

void MultiplayerStub_RaiseTournamentGameSessionReady(uint64_t startTime)
{
    Raise(TournamentGameSessionReady, GameSession)->startTime = startTime;
}

uint32_t MultiplayerEventList_Length(void* self) { return uint32_t(HandleOf(self).events.size()); }
void* MultiplayerEventList_GetAt(void* self, uint32_t idx) { return idx < HandleOf(self).events.size() ? Wrap({ .event = HandleOf(self).events[idx] }) : nullptr; }
DISPOSE(MultiplayerEventList)

uint32_t MultiplayerMember_MemberId(void* self) { return MemberOf(self).id; }
const char16_t* MultiplayerMember_TeamId(void* self) { return u""; }
const char16_t* MultiplayerMember_XboxUserId(void* self) { return MemberOf(self).xboxUserId.c_str(); }
const char16_t* MultiplayerMember_DebugGamertag(void* self) { return MemberOf(self).gamertag.c_str(); }
int MultiplayerMember_IsLocal(void* self) { return MemberOf(self).local; }
int MultiplayerMember_IsInLobby(void* self) { return MemberOf(self).inLobby; }
int MultiplayerMember_IsInGame(void* self) { return MemberOf(self).inGame; }
uint32_t MultiplayerMember_Status(void* self) { return MemberOf(self).inLobby || MemberOf(self).inGame ? Active : Inactive; }
const char16_t* MultiplayerMember_ConnectionAddress(void* self) { return MemberOf(self).connectionAddress.c_str(); }
const char16_t* MultiplayerMember_Properties(void* self) { return Text(self, Json(MemberOf(self).properties)); }
DISPOSE(MultiplayerMember)
int MultiplayerMember_IsMemberOnSameDevice(void* self, void* member) { return MemberOf(self).deviceToken == MemberOf(member).deviceToken; }

}
