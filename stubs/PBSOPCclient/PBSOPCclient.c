/* Stand-in for PBSOPCclient.dll (native OPC DA client library) and the OPC DA servers behind it. */
/*
 * The servers, their items and the groups live in memory. WTclientCoInit reads them from the plain
 * text file named by the environment variable PBSOPCCLIENT_SERVERS (no servers when it is unset); the
 * last WTclientCoUninit forgets them.
 * File lines ('#' starts a comment):
 *     server <ProgID> [flat]                     a server; 'flat' gives it a flat namespace
 *     item <ItemID> <vartype> <rights> [value]   an item of the last server: VARTYPE number
 *                                                (2 I2, 3 I4, 4 R4, 5 R8, 11 BOOL, ...), access
 *                                                rights (1 readable, 2 writeable, 3 both), start value
 * A hierarchical namespace splits item IDs at '.' into branches and a leaf.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))
typedef int BOOL;
typedef uint32_t HRESULT;
#define S_OK 0u
#define E_FAIL 0x80004005u
#define E_INVALIDARG 0x80070057u
#define OPC_E_INVALIDHANDLE 0xC0040001u
#define OPC_E_BADRIGHTS 0xC0040006u
#define OPC_QUALITY_GOOD 0xC0

enum { VT_I2 = 2, VT_I4 = 3, VT_R4 = 4, VT_R8 = 5, VT_BOOL = 11,
	VT_I1 = 16, VT_UI1 = 17, VT_UI2 = 18, VT_UI4 = 19 };
enum { OPC_READABLE = 1, OPC_WRITEABLE = 2 };
enum { OPC_NS_HIERARCHIAL = 1, OPC_NS_FLAT = 2 };
enum { OPC_BRANCH = 1, OPC_LEAF = 2, OPC_FLAT = 3 };
enum { OPC_DS_CACHE = 1, OPC_DS_DEVICE = 2 };

typedef struct { uint32_t dwLowDateTime, dwHighDateTime; } FILETIME;
typedef struct {
	uint16_t vt, r1, r2, r3;
	union { int8_t cVal; uint8_t bVal; int16_t iVal; uint16_t uiVal; int32_t lVal; uint32_t ulVal;
		float fltVal; double dblVal; void *p[2]; } u;
} VARIANT;
typedef void (*NOTIFYPROC)(uint32_t hGroup, uint32_t hItem, VARIANT *pVar, FILETIME timestamp, uint16_t quality);

typedef struct { char *id; uint16_t vt; uint32_t rights; double value; FILETIME time; } Item;
typedef struct { char *progid; int flat; Item *items; int nitems; } Server;
typedef struct { uint32_t h; int item; double value; FILETIME time; } GroupItem;
typedef struct { uint32_t h; char *name; GroupItem *items; int nitems; } Group;
typedef struct {
	uint32_t h; int server; NOTIFYPROC notify;
	char *position;           /* browse position: "" is the root */
	char **list; int nlist;   /* item list: every item at connect, the last browse after */
	Group *groups; int ngroups;
} Conn;

static Server *servers; static int nservers;
static Conn *conns; static int nconns;
static int initcount;
static uint32_t nexthandle = 1;

static char *sdup(const char *s) { char *d = malloc(strlen(s) + 1); strcpy(d, s); return d; }
static void *grow(void *p, int n, size_t size) { return realloc(p, (size_t)(n + 1) * size); }

static FILETIME now(void)
{
	struct timespec ts; clock_gettime(CLOCK_REALTIME, &ts);
	uint64_t t = ((uint64_t)ts.tv_sec + 11644473600ull) * 10000000ull + (uint64_t)ts.tv_nsec / 100;
	FILETIME f = { (uint32_t)t, (uint32_t)(t >> 32) };
	return f;
}

static void list_clear(Conn *c)
{
	for (int i = 0; i < c->nlist; i++) free(c->list[i]);
	free(c->list); c->list = NULL; c->nlist = 0;
}
static void list_add(Conn *c, const char *s, size_t len)
{
	for (int i = 0; i < c->nlist; i++)
		if (strlen(c->list[i]) == len && strncmp(c->list[i], s, len) == 0) return;
	c->list = grow(c->list, c->nlist, sizeof(char *));
	char *d = malloc(len + 1); memcpy(d, s, len); d[len] = 0;
	c->list[c->nlist++] = d;
}

static void group_free(Group *g) { free(g->name); free(g->items); }
static void conn_free(Conn *c)
{
	list_clear(c); free(c->position);
	for (int i = 0; i < c->ngroups; i++) group_free(&c->groups[i]);
	free(c->groups);
}

static void forget_all(void)
{
	for (int i = 0; i < nconns; i++) conn_free(&conns[i]);
	free(conns); conns = NULL; nconns = 0;
	for (int i = 0; i < nservers; i++)
	{
		for (int j = 0; j < servers[i].nitems; j++) free(servers[i].items[j].id);
		free(servers[i].items); free(servers[i].progid);
	}
	free(servers); servers = NULL; nservers = 0;
}

static int load(const char *path)
{
	FILE *f = fopen(path, "r");
	if (!f) return 0;
	char line[1024], a[512], b[512];
	int ok = 1;
	while (ok && fgets(line, sizeof line, f))
	{
		char *hash = strchr(line, '#'); if (hash) *hash = 0;
		unsigned vt, rights; double value = 0;
		int n = sscanf(line, "%511s", a);
		if (n < 1) continue;
		if (strcmp(a, "server") == 0 && sscanf(line, "%*s %511s %511s", a, b) >= 1)
		{
			servers = grow(servers, nservers, sizeof(Server));
			Server s = { sdup(a), sscanf(line, "%*s %*s %511s", b) == 1 && strcmp(b, "flat") == 0, NULL, 0 };
			servers[nservers++] = s;
		}
		else if (strcmp(a, "item") == 0 && nservers > 0
			&& sscanf(line, "%*s %511s %u %u %lf", a, &vt, &rights, &value) >= 3)
		{
			Server *s = &servers[nservers - 1];
			s->items = grow(s->items, s->nitems, sizeof(Item));
			Item it = { sdup(a), (uint16_t)vt, rights, value, now() };
			s->items[s->nitems++] = it;
		}
		else ok = 0;
	}
	fclose(f);
	return ok;
}

static Conn *conn(uint32_t h)
{
	for (int i = 0; i < nconns; i++) if (h != 0 && conns[i].h == h) return &conns[i];
	return NULL;
}
static Group *group(Conn *c, uint32_t h)
{
	if (c) for (int i = 0; i < c->ngroups; i++) if (h != 0 && c->groups[i].h == h) return &c->groups[i];
	return NULL;
}
static GroupItem *groupitem(Group *g, uint32_t h)
{
	if (g) for (int i = 0; i < g->nitems; i++) if (h != 0 && g->items[i].h == h) return &g->items[i];
	return NULL;
}
static int finditem(Server *s, const char *id)
{
	for (int i = 0; id && i < s->nitems; i++) if (strcmp(s->items[i].id, id) == 0) return i;
	return -1;
}
static int copyout(const char *s, char *buf, uint32_t size)
{
	if (!buf || strlen(s) + 1 > size) return 0;
	strcpy(buf, s);
	return 1;
}

EXPORT BOOL WTclientCoInit(void)
{
	if (initcount == 0)
	{
		const char *path = getenv("PBSOPCCLIENT_SERVERS");
		if (path && !load(path)) { forget_all(); return 0; }
	}
	initcount++;
	return 1;
}

EXPORT int32_t WTclientCoUninit(void)
{
	if (initcount == 0) return (int32_t)E_FAIL;
	if (--initcount == 0) forget_all();
	return 0;
}

EXPORT int32_t NumberOfOPCServers(int32_t UseOPCENUM, const char *MachineName)
{
	(void)UseOPCENUM; (void)MachineName;
	return initcount ? nservers : 0;
}

EXPORT BOOL GetOPCServerName(int32_t Index, char *pBuf, int32_t BufSize)
{
	if (Index < 0 || Index >= nservers || BufSize < 0) return 0;
	return copyout(servers[Index].progid, pBuf, (uint32_t)BufSize);
}

EXPORT uint32_t ConnectOPC(const char *MachineName, const char *ServerName, int32_t EnableDLLBuffering)
{
	(void)MachineName; (void)EnableDLLBuffering;
	for (int i = 0; ServerName && i < nservers; i++)
	{
		if (strcmp(servers[i].progid, ServerName) != 0) continue;
		conns = grow(conns, nconns, sizeof(Conn));
		Conn c = { nexthandle++, i, NULL, sdup(""), NULL, 0, NULL, 0 };
		for (int j = 0; j < servers[i].nitems; j++) list_add(&c, servers[i].items[j].id, strlen(servers[i].items[j].id));
		conns[nconns++] = c;
		return c.h;
	}
	return 0;
}

EXPORT int32_t DisconnectOPC(uint32_t hConnect)
{
	Conn *c = conn(hConnect);
	if (!c) return (int32_t)OPC_E_INVALIDHANDLE;
	conn_free(c);
	*c = conns[--nconns];
	return 0;
}

EXPORT int32_t NumberOfOPCItems(uint32_t hConnect)
{
	Conn *c = conn(hConnect);
	return c ? c->nlist : 0;
}

EXPORT BOOL GetOPCItemName(uint32_t hConnect, uint32_t index, char *pBuf, uint32_t BufSize)
{
	Conn *c = conn(hConnect);
	if (!c || index >= (uint32_t)c->nlist) return 0;
	return copyout(c->list[index], pBuf, BufSize);
}

EXPORT uint32_t AddOPCGroup(uint32_t hConnect, const char *Name, uint32_t *pRate, float *pDeadBand)
{
	Conn *c = conn(hConnect);
	if (!c || !Name || !pRate || !pDeadBand || *pDeadBand < 0 || *pDeadBand > 100) return 0;
	for (int i = 0; i < c->ngroups; i++) if (strcmp(c->groups[i].name, Name) == 0) return 0;
	c->groups = grow(c->groups, c->ngroups, sizeof(Group));
	Group g = { nexthandle++, sdup(Name), NULL, 0 };
	c->groups[c->ngroups++] = g;
	return g.h;
}

EXPORT uint32_t RemoveOPCGroup(uint32_t hConnect, uint32_t hGroup)
{
	Conn *c = conn(hConnect);
	Group *g = group(c, hGroup);
	if (!g) return OPC_E_INVALIDHANDLE;
	group_free(g);
	*g = c->groups[--c->ngroups];
	return S_OK;
}

EXPORT uint32_t AddOPCItem(uint32_t hConnect, uint32_t hGroup, const char *Name)
{
	Conn *c = conn(hConnect);
	Group *g = group(c, hGroup);
	if (!g) return 0;
	Server *s = &servers[c->server];
	int i = finditem(s, Name);
	if (i < 0) return 0;
	g->items = grow(g->items, g->nitems, sizeof(GroupItem));
	GroupItem gi = { nexthandle++, i, s->items[i].value, s->items[i].time };
	g->items[g->nitems++] = gi;
	return gi.h;
}

EXPORT uint32_t RemoveOPCItem(uint32_t hConnect, uint32_t hGroup, uint32_t hItem)
{
	Group *g = group(conn(hConnect), hGroup);
	GroupItem *gi = groupitem(g, hItem);
	if (!gi) return OPC_E_INVALIDHANDLE;
	*gi = g->items[--g->nitems];
	return S_OK;
}

EXPORT BOOL GetOPCItemType(uint32_t hConnect, uint32_t hGroup, const char *Name, uint32_t *pType, uint32_t *pAccessRights)
{
	Conn *c = conn(hConnect);
	if (!group(c, hGroup) || !pType || !pAccessRights) return 0;
	Server *s = &servers[c->server];
	int i = finditem(s, Name);
	if (i < 0) return 0;
	*pType = s->items[i].vt;
	*pAccessRights = s->items[i].rights;
	return 1;
}

/* Values are kept as doubles and handed over in the item's own VARTYPE. */
static int tovariant(uint16_t vt, double v, VARIANT *p)
{
	memset(p, 0, sizeof *p);
	switch (vt)
	{
	case VT_I1: p->u.cVal = (int8_t)v; break;
	case VT_UI1: p->u.bVal = (uint8_t)v; break;
	case VT_I2: p->u.iVal = (int16_t)v; break;
	case VT_UI2: p->u.uiVal = (uint16_t)v; break;
	case VT_I4: p->u.lVal = (int32_t)v; break;
	case VT_UI4: p->u.ulVal = (uint32_t)v; break;
	case VT_R4: p->u.fltVal = (float)v; break;
	case VT_R8: p->u.dblVal = v; break;
	case VT_BOOL: p->u.iVal = v != 0 ? -1 : 0; break;
	default: return 0;
	}
	p->vt = vt;
	return 1;
}
static int fromvariant(const VARIANT *p, double *v)
{
	switch (p->vt)
	{
	case VT_I1: *v = p->u.cVal; break;
	case VT_UI1: *v = p->u.bVal; break;
	case VT_I2: case VT_BOOL: *v = p->u.iVal; break;
	case VT_UI2: *v = p->u.uiVal; break;
	case VT_I4: *v = p->u.lVal; break;
	case VT_UI4: *v = p->u.ulVal; break;
	case VT_R4: *v = p->u.fltVal; break;
	case VT_R8: *v = p->u.dblVal; break;
	default: return 0;
	}
	return 1;
}

static HRESULT readitem(uint32_t hConnect, uint32_t hGroup, uint32_t hItem, int device, VARIANT *pVar, FILETIME *pTime, uint32_t *pQuality)
{
	Conn *c = conn(hConnect);
	GroupItem *gi = groupitem(group(c, hGroup), hItem);
	if (!gi || !pVar || !pTime || !pQuality) return OPC_E_INVALIDHANDLE;
	Item *it = &servers[c->server].items[gi->item];
	if (!(it->rights & OPC_READABLE)) return OPC_E_BADRIGHTS;
	if (device) { gi->value = it->value; gi->time = it->time; }
	if (!tovariant(it->vt, gi->value, pVar)) return E_FAIL;
	*pTime = gi->time;
	*pQuality = OPC_QUALITY_GOOD;
	return S_OK;
}

EXPORT int32_t ReadOPCItemFromDevice(uint32_t hConnect, uint32_t hGroup, uint32_t hItem, VARIANT *pVar, FILETIME *pTimeStamp, uint32_t *pQuality)
{
	return (int32_t)readitem(hConnect, hGroup, hItem, 1, pVar, pTimeStamp, pQuality);
}

EXPORT int32_t ReadItemFromCache(uint32_t hConnect, uint32_t hGroup, uint32_t hItem, VARIANT *pVar, FILETIME *pTimeStamp, uint32_t *pQuality)
{
	return (int32_t)readitem(hConnect, hGroup, hItem, 0, pVar, pTimeStamp, pQuality);
}

EXPORT BOOL ReadOPCItem(uint32_t hConnect, uint32_t hGroup, uint32_t hItem, VARIANT *pVar, FILETIME *pTimeStamp, uint32_t *pQuality)
{
	return readitem(hConnect, hGroup, hItem, 0, pVar, pTimeStamp, pQuality) == S_OK;
}

EXPORT uint32_t WriteOPCItem(uint32_t hConnect, uint32_t hGroup, uint32_t hItem, VARIANT *pVar, uint32_t DoAsync)
{
	(void)DoAsync;
	Conn *c = conn(hConnect);
	GroupItem *gi = groupitem(group(c, hGroup), hItem);
	if (!gi || !pVar) return OPC_E_INVALIDHANDLE;
	Item *it = &servers[c->server].items[gi->item];
	if (!(it->rights & OPC_WRITEABLE)) return OPC_E_BADRIGHTS;
	double v;
	if (!fromvariant(pVar, &v)) return E_INVALIDARG;
	it->value = v;
	it->time = now();
	return S_OK;
}

/* The licence check: no code unlocks this stand-in. */
EXPORT BOOL Disable30MinTimer(const char *AuthCode)
{
	(void)AuthCode;
	errno = EACCES;
	return 0;
}

EXPORT BOOL EnableOPCNotification(uint32_t hConnect, NOTIFYPROC lpCallback)
{
	Conn *c = conn(hConnect);
	if (!c || !lpCallback) return 0;
	c->notify = lpCallback;
	return 1;
}

EXPORT BOOL RefreshOPCGroup(uint32_t hConnect, uint32_t hGroup, int32_t Source)
{
	Conn *c = conn(hConnect);
	Group *g = group(c, hGroup);
	if (!g || (Source != OPC_DS_CACHE && Source != OPC_DS_DEVICE)) return 0;
	for (int i = 0; i < g->nitems; i++)
	{
		GroupItem *gi = &g->items[i];
		Item *it = &servers[c->server].items[gi->item];
		if (Source == OPC_DS_DEVICE) { gi->value = it->value; gi->time = it->time; }
		VARIANT v;
		if (c->notify && tovariant(it->vt, gi->value, &v)) c->notify(g->h, gi->h, &v, gi->time, OPC_QUALITY_GOOD);
	}
	return 1;
}

EXPORT BOOL GetNameSpace(uint32_t hConnect, int16_t *pNameSpace)
{
	Conn *c = conn(hConnect);
	if (!c || !pNameSpace) return 0;
	*pNameSpace = servers[c->server].flat ? OPC_NS_FLAT : OPC_NS_HIERARCHIAL;
	return 1;
}

/* Does some item ID lie below the branch (or equal the leaf when leaf is set)? */
static int exists(Server *s, const char *path, int leaf)
{
	size_t n = strlen(path);
	for (int i = 0; i < s->nitems; i++)
	{
		const char *id = s->items[i].id;
		if (leaf ? strcmp(id, path) == 0 : (n == 0 || (strncmp(id, path, n) == 0 && id[n] == '.'))) return 1;
	}
	return 0;
}

EXPORT BOOL BrowseTo(uint32_t hConnect, const char *NodeName)
{
	Conn *c = conn(hConnect);
	if (!c || !NodeName || servers[c->server].flat || !exists(&servers[c->server], NodeName, 0)) return 0;
	free(c->position);
	c->position = sdup(NodeName);
	return 1;
}

EXPORT uint32_t BrowseItems(uint32_t hConnect, int16_t Filter)
{
	Conn *c = conn(hConnect);
	if (!c || Filter < OPC_BRANCH || Filter > OPC_FLAT) return 0;
	Server *s = &servers[c->server];
	size_t n = strlen(c->position);
	list_clear(c);
	for (int i = 0; i < s->nitems; i++)
	{
		const char *id = s->items[i].id, *rest = id;
		if (s->flat) { if (Filter != OPC_BRANCH) list_add(c, id, strlen(id)); continue; }
		if (n > 0) { if (strncmp(id, c->position, n) != 0 || id[n] != '.') continue; rest = id + n + 1; }
		const char *dot = strchr(rest, '.');
		if (Filter == OPC_FLAT) list_add(c, id, strlen(id));
		else if (Filter == OPC_BRANCH && dot) list_add(c, rest, (size_t)(dot - rest));
		else if (Filter == OPC_LEAF && !dot) list_add(c, rest, strlen(rest));
	}
	return (uint32_t)c->nlist;
}

EXPORT BOOL QualifyItemName(uint32_t hConnect, const char *ItemName, char *pQualifiedName, uint32_t BufSize)
{
	Conn *c = conn(hConnect);
	if (!c || !ItemName || !*ItemName) return 0;
	Server *s = &servers[c->server];
	char *full = malloc(strlen(c->position) + strlen(ItemName) + 2);
	if (*c->position) sprintf(full, "%s.%s", c->position, ItemName); else strcpy(full, ItemName);
	int ok = (exists(s, full, 1) || (!s->flat && exists(s, full, 0))) && copyout(full, pQualifiedName, BufSize);
	free(full);
	return ok;
}
