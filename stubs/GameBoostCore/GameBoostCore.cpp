// GameBoostCore stand-in: a plain replacement for the native GameBoost SDK (libGameBoostCore) and its
// game-services server, which cannot be had here. It exports every function that the plugin's Native.cs
// imports from "GameBoostCore". Nothing goes over a network: the server's content (secure configs, app
// version, in-game messages, notifications) is read from GameBoostServer.txt beside this library (or the
// file given to GameBoost_Devel_LoadConfigFile); sign-in, vault and multiplayer answers are computed from
// the calls' arguments and kept in memory for the process. Answers reach C# as "Method:json" callbacks
// popped by GameBoost_Unity_GetMessage, or as multiplayer events popped by GameBoost_Multiplayer_Poll.
#include <dlfcn.h>
#include <sys/stat.h>
#include <unistd.h>
#include <chrono>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <deque>
#include <fstream>
#include <map>
#include <mutex>
#include <set>
#include <sstream>
#include <string>
#include <vector>

#define API extern "C" __attribute__((visibility("default")))

enum Result {
	Success = 0, InvalidAuth = 3, UsernameAlreadyRegistered = 4, InvalidRequest = 6, InvalidArgument = 9,
	NotBegun = 11, AlreadyBegun = 12, NotAllowed = 13, FileAccessError = 15, DataAbsent = 65537, NoSuchVaultRecord = 131073,
	VaultNotInitialized = 131074, NoMessage = 163841, BadClick = 163842
};

// ---- JSON: just enough to read what callers send and write what the plugin parses ----
struct J {
	char t = 'n';                 // n null, b bool, d number, s string, a array, o object
	std::string s;                // string value, number literal or "true"/"false"
	std::vector<std::string> k;   // object keys, in order
	std::vector<J> a;             // array items, or object values
	const J* get(const std::string& key) const {
		for (size_t i = 0; i < k.size(); i++) if (k[i] == key) return &a[i];
		return nullptr;
	}
	J& set(const std::string& key, const J& v) {
		for (size_t i = 0; i < k.size(); i++) if (k[i] == key) return a[i] = v;
		k.push_back(key); a.push_back(v); return a.back();
	}
	std::string str(const std::string& key) const { const J* v = get(key); return v && v->t == 's' ? v->s : ""; }
};

static J obj() { J j; j.t = 'o'; return j; }
static J arr() { J j; j.t = 'a'; return j; }
static J num(long long n) { J j; j.t = 'd'; j.s = std::to_string(n); return j; }
static J str(const std::string& s) { J j; j.t = 's'; j.s = s; return j; }
static J boolean(bool b) { J j; j.t = 'b'; j.s = b ? "true" : "false"; return j; }

struct Parser {
	const char* p; const char* e;
	void ws() { while (p < e && (*p == ' ' || *p == '\t' || *p == '\n' || *p == '\r')) p++; }
	bool lit(const char* w) { size_t n = strlen(w); if ((size_t)(e - p) < n || strncmp(p, w, n)) return false; p += n; return true; }
	static void utf8(std::string& o, unsigned c) {
		if (c < 0x80) o += (char)c;
		else if (c < 0x800) { o += (char)(0xC0 | c >> 6); o += (char)(0x80 | (c & 63)); }
		else if (c < 0x10000) { o += (char)(0xE0 | c >> 12); o += (char)(0x80 | (c >> 6 & 63)); o += (char)(0x80 | (c & 63)); }
		else { o += (char)(0xF0 | c >> 18); o += (char)(0x80 | (c >> 12 & 63)); o += (char)(0x80 | (c >> 6 & 63)); o += (char)(0x80 | (c & 63)); }
	}
	bool hex4(unsigned& c) {
		if (e - p < 4) return false;
		char b[5] = {p[0], p[1], p[2], p[3], 0}; char* end; c = (unsigned)strtoul(b, &end, 16); p += 4;
		return end == b + 4;
	}
	bool string(std::string& o) {
		if (p >= e || *p++ != '"') return false;
		while (p < e && *p != '"') {
			char c = *p++;
			if (c != '\\') { o += c; continue; }
			if (p >= e) return false;
			c = *p++;
			unsigned u;
			switch (c) {
			case 'b': o += '\b'; break; case 'f': o += '\f'; break; case 'n': o += '\n'; break;
			case 'r': o += '\r'; break; case 't': o += '\t'; break;
			case 'u':
				if (!hex4(u)) return false;
				if (u >= 0xD800 && u < 0xDC00 && lit("\\u")) { unsigned l; if (!hex4(l)) return false; u = 0x10000 + ((u - 0xD800) << 10) + (l - 0xDC00); }
				utf8(o, u); break;
			default: o += c;
			}
		}
		return p++ < e;
	}
	bool value(J& j) {
		ws();
		if (p >= e) return false;
		if (*p == '"') { j.t = 's'; return string(j.s); }
		if (*p == '{' || *p == '[') {
			bool isObj = *p++ == '{';
			j.t = isObj ? 'o' : 'a';
			ws();
			if (p < e && *p == (isObj ? '}' : ']')) { p++; return true; }
			for (;;) {
				if (isObj) { std::string key; ws(); if (!string(key)) return false; ws(); if (p >= e || *p++ != ':') return false; j.k.push_back(key); }
				j.a.emplace_back();
				if (!value(j.a.back())) return false;
				ws();
				if (p < e && *p == ',') { p++; continue; }
				return p < e && *p++ == (isObj ? '}' : ']');
			}
		}
		for (const char* w : {"true", "false"}) if (lit(w)) { j.t = 'b'; j.s = w; return true; }
		if (lit("null")) return true;
		const char* s = p;
		while (p < e && *p && strchr("+-0123456789.eE", *p)) p++;
		char* end; std::string n(s, p); strtod(n.c_str(), &end);
		j.t = 'd'; j.s = n;
		return !n.empty() && *end == 0;
	}
};

static bool parse(const std::string& text, J& j) {
	Parser ps{text.data(), text.data() + text.size()};
	if (!ps.value(j)) return false;
	ps.ws();
	return ps.p == ps.e;
}

static std::string quote(const std::string& s) {
	std::string o = "\"";
	for (unsigned char c : s) {
		if (c == '"' || c == '\\') { o += '\\'; o += (char)c; }
		else if (c < 0x20) { char b[8]; snprintf(b, sizeof b, "\\u%04x", c); o += b; }
		else o += (char)c;
	}
	return o + "\"";
}

static std::string dump(const J& j) {
	switch (j.t) {
	case 's': return quote(j.s);
	case 'd': case 'b': return j.s;
	case 'a': case 'o': {
		std::string o(1, j.t == 'a' ? '[' : '{');
		for (size_t i = 0; i < j.a.size(); i++) {
			if (i) o += ',';
			if (j.t == 'o') o += quote(j.k[i]) + ":";
			o += dump(j.a[i]);
		}
		return o + (j.t == 'a' ? ']' : '}');
	}
	}
	return "null";
}

// ---- State of the process ----
static std::recursive_mutex mu;
#define LOCK std::lock_guard<std::recursive_mutex> lock(mu)

// A string the plugin passes with its length in UTF-16 units (string.Length), marshalled as UTF-8.
static std::string S(const char* p, int n) {
	std::string r;
	for (int u = 0; p && u < n && *p;) {
		unsigned char c = *p;
		int k = c >= 0xF0 ? 4 : c >= 0xE0 ? 3 : c >= 0xC0 ? 2 : 1;
		u += k == 4 ? 2 : 1;
		for (int i = 0; i < k && *p; i++) r += *p++;
	}
	return r;
}

static long long now() {
	return std::chrono::duration_cast<std::chrono::milliseconds>(std::chrono::system_clock::now().time_since_epoch()).count();
}

struct Image { int width = 0, height = 0; std::string action, data; };
struct Message { std::string event; int backdrop = 0; std::vector<Image> images; };
struct Notification { std::string type, kind, id, json; bool delivered = false; };
struct Server {
	std::vector<std::pair<std::string, std::string>> configs;
	bool hasVersion = false;
	std::string latest, store, url;
	std::vector<Message> messages;
	std::vector<Notification> notifications;
};
static Server server;
static bool loaded;

static std::map<std::string, std::string> platform;   // the platform, override and devel values
static bool begun;
static std::string sessionDir;

static std::deque<std::string> callbacks;
static std::string popped;

static void post(const std::string& method, const std::string& json) { callbacks.push_back(method + ":" + json); }
static std::string error(bool fromNetwork, int code) {
	return "{\"fromNetwork\":" + std::to_string(fromNetwork ? 1 : 0) + ",\"resultCode\":" + std::to_string(code) + "}";
}

// ---- Server data file ----
// Lines: "config <name> <json>", "appversion <latest> <store message> <url>", "message <event> <backdrop ARGB hex>",
// "image <width> <height> <action> [<data>]" (an image of the last message), "notification <type> <push|local> <id> <json>".
static bool parseServer(const std::string& text, Server& out) {
	std::istringstream in(text);
	std::string line;
	while (std::getline(in, line)) {
		std::istringstream ls(line);
		std::string kw, rest;
		if (!(ls >> kw) || kw[0] == '#') continue;
		auto restOfLine = [&] { std::string r; std::getline(ls >> std::ws, r); while (!r.empty() && isspace((unsigned char)r.back())) r.pop_back(); return r; };
		J j;
		if (kw == "config") {
			std::string name; ls >> name; rest = restOfLine();
			if (!parse(rest, j)) return false;
			out.configs.push_back({name, rest});
		} else if (kw == "appversion") {
			ls >> out.latest >> out.store; out.url = restOfLine();
			if (out.url.empty()) return false;
			out.hasVersion = true;
		} else if (kw == "message") {
			Message m; std::string color; ls >> m.event >> color;
			if (color.empty()) return false;
			m.backdrop = (int)strtoul(color.c_str(), nullptr, 16);
			out.messages.push_back(m);
		} else if (kw == "image") {
			Image im; ls >> im.width >> im.height >> im.action; im.data = restOfLine();
			if (im.action.empty() || out.messages.empty()) return false;
			out.messages.back().images.push_back(im);
		} else if (kw == "notification") {
			Notification n; ls >> n.type >> n.kind >> n.id; n.json = restOfLine();
			if ((n.kind != "push" && n.kind != "local") || !parse(n.json, j) || j.t != 'o') return false;
			out.notifications.push_back(n);
		} else return false;
	}
	return true;
}

static int loadServer(const std::string& text) {
	Server s;
	if (!parseServer(text, s)) return InvalidArgument;
	server = s;
	loaded = true;
	return Success;
}

static int loadFile(const std::string& path) {
	std::ifstream f(path);
	if (!f) return FileAccessError;
	std::stringstream b; b << f.rdbuf();
	return loadServer(b.str());
}

// By default the data file is GameBoostServer.txt in the directory of this library.
static void load() {
	if (loaded) return;
	loaded = true;
	Dl_info info;
	if (dladdr((void*)&load, &info) && info.dli_fname) {
		std::string f = info.dli_fname;
		size_t slash = f.rfind('/');
		loadFile((slash == std::string::npos ? std::string(".") : f.substr(0, slash)) + "/GameBoostServer.txt");
	}
}

// ---- Notifications ----
static std::set<std::string> registered;

static std::vector<std::string> types(const char* p, int n) {
	std::vector<std::string> r; std::string t; std::istringstream in(S(p, n));
	while (std::getline(in, t, ',')) { t.erase(0, t.find_first_not_of(' ')); t.erase(t.find_last_not_of(' ') + 1); if (!t.empty()) r.push_back(t); }
	return r;
}

static void deliverNotifications() {
	for (Notification& n : server.notifications) {
		if (n.delivered || !registered.count(n.type)) continue;
		n.delivered = true;
		J j; parse(n.json, j);
		if (n.kind == "push")
			post("OnPushNotificationReceived", "{\"notificationId\":" + quote(n.id) + ",\"title\":" + quote(j.str("title")) + ",\"message\":" + quote(j.str("message")) +
				",\"callbackData\":" + quote(j.str("callbackData")) + ",\"notificationJSON\":" + quote(n.json) + "}");
		else
			post("OnLocalNotificationReceived", "{\"documentName\":" + quote(n.id) + ",\"notificationJSON\":" + quote(n.json) + "}");
	}
}

static int setTypes(const char* p, int n, int how) {   // how: 1 register, -1 unregister, 0 replace
	LOCK; load();
	if (!begun) return NotBegun;
	if (how == 0) registered.clear();
	for (const std::string& t : types(p, n)) { if (how < 0) registered.erase(t); else registered.insert(t); }
	deliverNotifications();
	return Success;
}

// ---- Sign-in (PRS) ----
static std::map<std::string, long long> principals;    // namespace \n type \n principal -> player id
static std::map<long long, std::string> principalOf;   // player id -> its key in principals
static std::map<std::string, long long> tokens;        // issued token -> player id
static long long lastPlayerId = 1000, issuedTokens;

static std::string principalKey(const std::string& ns, int type, const std::string& principal) {
	return ns + "\n" + std::to_string(type) + "\n" + principal;
}

static long long playerFor(const std::string& key) {
	auto it = principals.find(key);
	if (it != principals.end()) return it->second;
	principalOf[++lastPlayerId] = key;
	return principals[key] = lastPlayerId;
}

static long long playerOf(const char* token, int n) {
	auto it = tokens.find(S(token, n));
	return it == tokens.end() ? 0 : it->second;
}

static void authSuccess(long long id, const std::string& token) {
	post("OnPRSAuthSuccess", "{\"prsPlayerId\":" + std::to_string(id) + ",\"prsAuthToken\":" + quote(token) + "}");
}

// ---- Vault ----
struct Item { bool isNumber = false; std::string text; long long number = 0; int version = 0; };
struct Blob { std::string value; int version = 0; };
static std::map<long long, std::map<std::string, Item>> inventories;
static std::map<long long, std::map<std::string, Blob>> blobs;
static long long vaultPlayer;   // the player whose inventory AsyncGetInventory fetched last

static std::string itemJson(const std::string& key, const Item& item) {
	return "{\"key\":" + quote(key) + ",\"value\":" + (item.isNumber ? std::to_string(item.number) : quote(item.text)) +
		",\"version\":" + std::to_string(item.version) + "}";
}

static void inventoryUpdated(const std::string& values) { post("OnVaultInventoryUpdated", "{\"fromNetwork\":1,\"values\":[" + values + "]}"); }

static int setItem(const char* key, int keyLength, bool isNumber, const std::string& text, long long number) {
	LOCK;
	if (!begun) return NotBegun;
	if (!vaultPlayer) return VaultNotInitialized;
	std::string k = S(key, keyLength);
	Item& item = inventories[vaultPlayer][k];
	item.isNumber = isNumber; item.text = text; item.number = number; item.version++;
	inventoryUpdated(itemJson(k, item));
	return Success;
}

// ---- In-game messages ----
#pragma pack(push, 1)
struct MessageImage { int width, height, backdropColorARGB; const char* filename; int filenameLength; };
struct MessageHead { MessageImage* images; int imageCount; };
struct ClickResult { int resultCode; char* action; int actionLength; char* data; int dataLength; };
struct PlayerReference { int principalType, principalLength; const char* principal; };
#pragma pack(pop)

static bool showing;
static Message shown;
static std::vector<std::string> shownFiles;
static std::vector<MessageImage> shownImages;
static MessageHead shownHead;

// A blank (transparent 1x1) PNG stands for each message image.
static const char blankPng[] = "\x89PNG\r\n\x1a\n\0\0\0\rIHDR\0\0\0\x01\0\0\0\x01\x08\x06\0\0\0\x1f\x15\xc4\x89\0\0\0\x0bIDATx\x9c"
	"c`\0\x02\0\0\x05\0\x01z^\xab?\0\0\0\0IEND\xae" "B`\x82";

// ---- Multiplayer ----
struct Game { std::string id; std::vector<long long> players; J state = obj(), summary; bool over = false; };
struct Handle { long long player; std::string host, token; int port; std::deque<std::string> events; std::string polled; std::set<std::string> listening; };
static std::map<std::string, Game> games;
static std::set<Handle*> handles;
static int lastGame, lastMsgId;

static Handle* handle(void* h) { return handles.count((Handle*)h) ? (Handle*)h : nullptr; }

static std::string exceptionResponse(const std::string& code, const std::string& description) {
	return "{\"msgType\":6,\"protocol\":1,\"code\":" + quote(code) + ",\"description\":" + quote(description) + "}";
}

static J mail(const Game& g, bool broadcast, const J& data) {
	J m = obj();
	m.set("giid", str(g.id)); m.set("timestamp", num(now())); m.set("isBroadcast", boolean(broadcast)); m.set("gameData", data);
	return m;
}

static std::vector<long long> ids(const J* list) {
	std::vector<long long> r;
	if (list) for (const J& v : list->a) if (v.t == 'd') r.push_back(strtoll(v.s.c_str(), nullptr, 10));
	return r;
}

static bool has(const std::vector<long long>& v, long long x) { for (long long y : v) if (y == x) return true; return false; }

// Runs the IdentityGame commands ({"cmds":[...]}) of one request on a game and queues the answer; all apply or none.
static bool runCommands(Handle* h, Game& game, const char* data, int length, int msgId) {
	J request;
	const J* cmds = parse(std::string(data ? data : "", data ? std::max(length, 0) : 0), request) ? request.get("cmds") : nullptr;
	if (!cmds || cmds->t != 'a') { h->events.push_back(exceptionResponse("InvalidRequest", "The game data holds no list of cmds")); return false; }
	Game g = game;
	J messages = arr();
	std::map<Handle*, J> mailboxes;
	std::vector<std::string> pushes;
	for (const J& c : cmds->a) {
		std::string type = c.str("cmdType");
		const J* newVal = c.get("newVal");
		if (type == "GetState") messages.a.push_back(mail(g, false, g.state));
		else if ((type == "SetState" || type == "UpdateState") && newVal && newVal->t == 'o') {
			J* target = &g.state;
			std::string part; std::istringstream path(c.str("query"));
			while (std::getline(path, part, '.')) {
				if (part.empty()) continue;
				const J* found = target->get(part);
				target = &target->set(part, found && found->t == 'o' ? *found : obj());
			}
			if (type == "SetState") *target = *newVal;
			else for (size_t i = 0; i < newVal->k.size(); i++) target->set(newVal->k[i], newVal->a[i]);
		} else if (type == "SetGameSummary") g.summary = c;
		else if (type == "SendMessages" || type == "SendNotifications") {
			std::vector<long long> targets = ids(c.get("targetPlayerIds"));
			const J* list = c.get(type == "SendMessages" ? "messages" : "notifications");
			for (size_t i = 0; list && i < list->a.size(); i++) {
				const J& item = list->a[i];
				if (type == "SendNotifications") {   // pushed to the target players' device: the stand-in's players share this one
					pushes.push_back("{\"notificationId\":" + quote(g.id + "-" + std::to_string(msgId) + "-" + std::to_string(i)) + ",\"title\":" +
						quote(item.str("title")) + ",\"message\":" + quote(item.str("message")) + ",\"callbackData\":" + quote(g.id) +
						",\"notificationJSON\":" + quote(dump(item)) + "}");
					continue;
				}
				J m = mail(g, targets.empty(), item);
				messages.a.push_back(m);
				for (Handle* other : handles)
					if (other != h && other->listening.count(g.id) && (targets.empty() || has(targets, other->player))) {
						J& box = mailboxes[other];
						if (box.t != 'a') box = arr();
						box.a.push_back(m);
					}
			}
		} else if (type == "GameOver") g.over = true;
		else { h->events.push_back(exceptionResponse("InvalidCommand", "Unknown or malformed command: " + type)); return false; }
	}
	game = g;
	for (const std::string& push : pushes) post("OnPushNotificationReceived", push);
	for (auto& box : mailboxes) box.first->events.push_back("{\"msgType\":8,\"protocol\":1,\"messages\":" + dump(box.second) + "}");
	h->events.push_back("{\"msgType\":5,\"protocol\":1,\"gameInstanceId\":" + quote(g.id) + ",\"msgId\":" + std::to_string(msgId) + ",\"messages\":" + dump(messages) + "}");
	return true;
}

// ============================== Exports ==============================

API void GameBoost_NOP() {}

API const char* GameBoost_Unity_GetMessage() {
	LOCK;
	popped.clear();
	if (!callbacks.empty()) { popped = callbacks.front(); callbacks.pop_front(); }
	return popped.c_str();
}

API int GameBoost_Unity_Init(int logToUnity) { LOCK; platform["logToUnity"] = std::to_string(logToUnity); return Success; }

API int GameBoost_Unity_SetPlatformData(const char* os, int osLength, const char* store, int storeLength, long long installTime,
	int widthPixels, int heightPixels, const char* appVersion, int appVersionLength) {
	LOCK;
	platform["osVersion"] = S(os, osLength); platform["store"] = S(store, storeLength);
	platform["installTime"] = std::to_string(installTime);
	platform["widthPixels"] = std::to_string(widthPixels); platform["heightPixels"] = std::to_string(heightPixels);
	platform["appVersion"] = S(appVersion, appVersionLength);
	return Success;
}

API int GameBoost_SetPlatformLanguage(const char* s, int n) { LOCK; platform["language"] = S(s, n); return Success; }
API int GameBoost_SetPlatformCountry(const char* s, int n) { LOCK; platform["country"] = S(s, n); return Success; }
API int GameBoost_SetPlatformTimeZoneMs(int ms) { LOCK; platform["timeZoneMs"] = std::to_string(ms); return Success; }
API int GameBoost_SetOverrideLanguage(const char* s, int n) { LOCK; platform["overrideLanguage"] = S(s, n); return Success; }
API int GameBoost_SetOverrideCountry(const char* s, int n) { LOCK; platform["overrideCountry"] = S(s, n); return Success; }
API int GameBoost_SetOverrideTimeZoneMs(int ms) { LOCK; platform["overrideTimeZoneMs"] = std::to_string(ms); return Success; }
API int GameBoost_Devel_SetFlags(int flags) { LOCK; platform["develFlags"] = std::to_string(flags); return Success; }
API int GameBoost_Devel_SetLogLevel(int level) { LOCK; platform["logLevel"] = std::to_string(level); return Success; }
// The server's secure configs and app version, as a session fetches them.
static void fetchContent() {
	if (server.configs.empty()) post("OnSecureConfigError", error(true, DataAbsent));
	else {
		std::string values;
		for (auto& c : server.configs) values += (values.empty() ? "" : ",") + quote(c.first) + ":" + quote(c.second);
		post("OnSecureConfigsFound", "{\"fromNetwork\":1,\"values\":{" + values + "}}");
	}
	if (!server.hasVersion) post("OnAppVersionError", error(true, DataAbsent));
	else post("OnAppVersionFound", "{\"fromNetwork\":1,\"installedVersion\":" + quote(platform["appVersion"]) + ",\"bestVersion\":" + quote(server.latest) +
		",\"updateURL\":" + quote(server.url) + ",\"message\":" + quote(server.store) + "}");
}

API int GameBoost_NetworkRefresh() {
	LOCK; load();
	if (!begun) return NotBegun;
	fetchContent();
	return Success;
}

API int GameBoost_Devel_LoadConfigString(const char* config, int length) { LOCK; return loadServer(S(config, length)); }
API int GameBoost_Devel_LoadConfigFile(const char* path, int length) { LOCK; return loadFile(S(path, length)); }

API int GameBoost_Unity_BeginSession(const char* dir, int dirLength, const char* sku, int skuLength, const char* appId, int appIdLength,
	const char* language, int languageLength, const char* country, int countryLength, int timeZoneMs) {
	LOCK; load();
	if (begun) return AlreadyBegun;
	std::string d = S(dir, dirLength);
	struct stat st;
	if (d.empty() || stat(d.c_str(), &st) != 0 || !S_ISDIR(st.st_mode) || access(d.c_str(), W_OK) != 0) return FileAccessError;
	begun = true;
	sessionDir = d;
	platform["sku"] = S(sku, skuLength); platform["wtAppId"] = S(appId, appIdLength);
	if (languageLength > 0) platform["overrideLanguage"] = S(language, languageLength);
	if (countryLength > 0) platform["overrideCountry"] = S(country, countryLength);
	if (timeZoneMs != -1) platform["overrideTimeZoneMs"] = std::to_string(timeZoneMs);

	fetchContent();

	// The device's advertising id: stable for its data directory.
	unsigned long long h1 = 1469598103934665603ULL, h2 = 7809847782465536322ULL;
	for (unsigned char c : d) { h1 = (h1 ^ c) * 1099511628211ULL; h2 = (h2 ^ c) * 1099511628211ULL; }
	char id[40];
	snprintf(id, sizeof id, "%08llx-%04llx-4%03llx-a%03llx-%012llx", h1 >> 32, (h1 >> 16) & 0xFFFF, h1 & 0xFFF, h2 >> 52, h2 & 0xFFFFFFFFFFFFULL);
	post("OnAdvertisingIDFound", id);
	return Success;
}

API int GameBoost_Unity_EndSession() {
	LOCK;
	if (!begun) return NotBegun;
	begun = false;
	return Success;
}

API int GameBoost_Unity_RegisterForNotifications(const char* t, int n) { return setTypes(t, n, 1); }
API int GameBoost_Unity_UnregisterFromNotifications(const char* t, int n) { return setTypes(t, n, -1); }
API int GameBoost_Unity_SetNotificationTypes(const char* t, int n) { return setTypes(t, n, 0); }

API int GameBoost_PRS_Auth(const char* ns, int nsLength, int principalType, const char* principal, int principalLength, const char* password, int passwordLength) {
	LOCK;
	if (!begun) return NotBegun;
	if (principalType < 1 || principalType > 4) return InvalidArgument;
	std::string p = principalType == 4 ? "" : S(principal, principalLength);
	if (principalType != 4 && p.empty()) { post("OnPRSAuthError", error(false, InvalidArgument)); return Success; }
	long long id = playerFor(principalKey(S(ns, nsLength), principalType, p));
	std::string token = "prs." + std::to_string(id) + "." + std::to_string(++issuedTokens);
	tokens[token] = id;
	authSuccess(id, token);
	return Success;
}

API int GameBoost_PRS_Update_Profile(const char* ns, int nsLength, const char* token, int tokenLength, int principalType,
	const char* principal, int principalLength, const char* password, int passwordLength) {
	LOCK;
	if (!begun) return NotBegun;
	if (principalType < 1 || principalType > 4) return InvalidArgument;
	long long id = playerOf(token, tokenLength);
	std::string p = principalType == 4 ? "" : S(principal, principalLength);
	std::string key = principalKey(S(ns, nsLength), principalType, p);
	auto owner = principals.find(key);
	if (!id) post("OnPRSAuthError", error(true, InvalidAuth));
	else if (principalType != 4 && p.empty()) post("OnPRSAuthError", error(false, InvalidArgument));
	else if (owner != principals.end() && owner->second != id) post("OnPRSAuthError", error(true, UsernameAlreadyRegistered));
	else {
		principals.erase(principalOf[id]);
		principals[key] = id;
		principalOf[id] = key;
		authSuccess(id, S(token, tokenLength));
	}
	return Success;
}

API int GameBoost_PRS_GetPlayerId(const char* token, int tokenLength, long long* playerId) {
	LOCK;
	*playerId = playerOf(token, tokenLength);
	return *playerId ? Success : InvalidAuth;
}

API int GameBoost_Vault_AsyncGetInventory(const char* token, int tokenLength) {
	LOCK;
	if (!begun) return NotBegun;
	long long id = playerOf(token, tokenLength);
	if (!id) { post("OnVaultGetInventoryError", error(true, InvalidAuth)); return Success; }
	vaultPlayer = id;
	std::string values;
	for (auto& item : inventories[id]) values += (values.empty() ? "" : ",") + itemJson(item.first, item.second);
	inventoryUpdated(values);
	return Success;
}

API int GameBoost_Unity_SetVaultStringValue(const char* key, int keyLength, const char* value, int valueLength, int itemVersion) {
	return setItem(key, keyLength, false, S(value, valueLength), 0);
}

API int GameBoost_Unity_SetVaultNumberValue(const char* key, int keyLength, long long value, int itemVersion) {
	return setItem(key, keyLength, true, "", value);
}

API int GameBoost_Unity_DecrementVaultValue(const char* key, int keyLength, long long byAmount, int itemVersion) {
	LOCK;
	if (!begun) return NotBegun;
	if (!vaultPlayer) return VaultNotInitialized;
	auto& inventory = inventories[vaultPlayer];
	auto it = inventory.find(S(key, keyLength));
	if (it == inventory.end()) post("OnVaultModifyInventoryError", error(true, NoSuchVaultRecord));
	else if (!it->second.isNumber) post("OnVaultModifyInventoryError", error(true, InvalidRequest));
	else {
		it->second.number -= byAmount;
		it->second.version++;
		inventoryUpdated(itemJson(it->first, it->second));
	}
	return Success;
}

API int GameBoost_Vault_AsyncRedeemIAPReceipt(const char* token, int tokenLength, const char* provider, int providerLength,
	const char* receipt, int receiptLength, const char* signature, int signatureLength) {
	LOCK;
	if (!begun) return NotBegun;
	if (!playerOf(token, tokenLength)) post("OnVaultIapReceiptError", error(true, InvalidAuth));
	else if (S(receipt, receiptLength).empty()) post("OnVaultIapReceiptError", error(false, InvalidArgument));
	// Store receipts are not checked here: no store issued one (the billing stand-in never answers paid).
	else post("OnVaultIapReceiptError", error(true, NotAllowed));
	return Success;
}

API int GameBoost_Vault_AsyncSetBlob(const char* token, int tokenLength, const char* key, int keyLength, const char* value, int valueLength, int itemVersion) {
	LOCK;
	if (!begun) return NotBegun;
	long long id = playerOf(token, tokenLength);
	if (!id) { post("OnSetVaultBlobError", error(true, InvalidAuth)); return Success; }
	std::string k = S(key, keyLength);
	Blob& b = blobs[id][k];
	b.value = S(value, valueLength);
	b.version++;
	post("OnVaultBlobSet", "{\"key\":" + quote(k) + "}");
	return Success;
}

API int GameBoost_Vault_AsyncGetBlob(const char* token, int tokenLength, const char* key, int keyLength) {
	LOCK;
	if (!begun) return NotBegun;
	long long id = playerOf(token, tokenLength);
	std::string k = S(key, keyLength);
	auto it = blobs[id].find(k);
	if (!id) post("OnGetVaultBlobError", error(true, InvalidAuth));
	else if (it == blobs[id].end()) post("OnGetVaultBlobError", error(true, NoSuchVaultRecord));
	else post("OnVaultBlobRetrieved", "{\"key\":" + quote(k) + ",\"value\":" + quote(it->second.value) + ",\"version\":" + std::to_string(it->second.version) + "}");
	return Success;
}

API int GameBoost_Vault_AsyncGetBlobKeys(const char* token, int tokenLength) {
	LOCK;
	if (!begun) return NotBegun;
	long long id = playerOf(token, tokenLength);
	if (!id) { post("OnGetVaultBlobKeysError", error(true, InvalidAuth)); return Success; }
	std::string keys;
	for (auto& b : blobs[id]) keys += (keys.empty() ? "" : ",") + quote(b.first);
	post("OnVaultBlobKeysRetrieved", "{\"keys\":[" + keys + "]}");
	return Success;
}

API void* GameBoost_InGameMessaging_GetMessageForEvent(const char* event, int length) {
	LOCK; load();
	if (!begun) return nullptr;
	std::string e = S(event, length);
	for (const Message& m : server.messages) {
		if (m.event != e || m.images.empty()) continue;
		showing = true;
		shown = m;
		shownFiles.clear();
		shownImages.clear();
		for (size_t i = 0; i < m.images.size(); i++) {
			std::string file = sessionDir + "/GameBoostMessage_" + std::to_string(&m - &server.messages[0]) + "_" + std::to_string(i) + ".png";
			if (FILE* f = fopen(file.c_str(), "wb")) { fwrite(blankPng, 1, sizeof blankPng - 1, f); fclose(f); }
			shownFiles.push_back(file);
		}
		for (size_t i = 0; i < m.images.size(); i++)
			shownImages.push_back({m.images[i].width, m.images[i].height, m.backdrop, shownFiles[i].c_str(), (int)shownFiles[i].size()});
		shownHead = {shownImages.data(), (int)shownImages.size()};
		return &shownHead;
	}
	return nullptr;
}

API void* GameBoost_InGameMessaging_NotifyImageClicked(int index, int x, int y) {
	LOCK;
	ClickResult* r = (ClickResult*)calloc(1, sizeof(ClickResult));
	std::string action, data;
	if (!showing) r->resultCode = NoMessage;
	else if (index < 0 || index >= (int)shown.images.size()) r->resultCode = InvalidArgument;
	else {
		const Image& im = shown.images[index];
		if (x < 0 || y < 0 || x >= im.width || y >= im.height) r->resultCode = BadClick;
		else {
			action = im.action; data = im.data;
			if (action != "none") post("OnInGameMessagingMessageClosing", "");
		}
	}
	r->action = strdup(action.c_str()); r->actionLength = (int)action.size();
	r->data = strdup(data.c_str()); r->dataLength = (int)data.size();
	return r;
}

API int GameBoost_InGameMessaging_FreeClickResult(void* result) {
	ClickResult* r = (ClickResult*)result;
	if (!r) return InvalidArgument;
	free(r->action); free(r->data); free(r);
	return Success;
}

API int GameBoost_InGameMessaging_NotifyMessageClosed() {
	LOCK;
	if (!showing) return NoMessage;
	showing = false;
	return Success;
}

API void* GameBoost_Multiplayer_Init(const char* host, int hostLength, int port, const char* token, int tokenLength) {
	LOCK;
	Handle* h = new Handle();
	h->player = playerOf(token, tokenLength); h->host = S(host, hostLength); h->token = S(token, tokenLength); h->port = port;
	handles.insert(h);
	return h;
}

API void GameBoost_Multiplayer_Free(void* system) {
	LOCK;
	if (Handle* h = handle(system)) { handles.erase(h); delete h; }
}

API int GameBoost_Multiplayer_StartListeningToInstance(void* system, const char* giid, int giidLength) {
	LOCK;
	Handle* h = handle(system);
	std::string id = S(giid, giidLength);
	if (!h || !games.count(id)) return InvalidArgument;
	h->listening.insert(id);
	return Success;
}

API void* GameBoost_Multiplayer_Poll(void* system) {
	LOCK;
	Handle* h = handle(system);
	if (!h || h->events.empty()) return nullptr;
	h->polled = h->events.front();
	h->events.pop_front();
	return &h->polled;
}

API int GameBoost_Multiplayer_GetEventAsJSON(void* event, const char** json, int* jsonLength) {
	LOCK;
	*json = nullptr; *jsonLength = 0;
	for (Handle* h : handles)
		if (event == &h->polled) { *json = h->polled.c_str(); *jsonLength = (int)h->polled.size(); return Success; }
	return InvalidArgument;
}

API int GameBoost_Multiplayer_AsyncCreateGame(void* system, const char* data, int length, int numInvitees, PlayerReference** invitees, int* msgId) {
	LOCK;
	Handle* h = handle(system);
	*msgId = 0;
	if (!h) return InvalidArgument;
	*msgId = ++lastMsgId;
	if (!h->player) { h->events.push_back(exceptionResponse("InvalidAuth", "The auth token was not issued by PRS")); return Success; }
	Game g;
	g.id = "game-" + std::to_string(++lastGame);
	g.players.push_back(h->player);
	std::string ns = principalOf[h->player].substr(0, principalOf[h->player].find('\n'));
	for (int i = 0; i < numInvitees; i++) {
		const PlayerReference* ref = invitees[i];
		long long id = playerFor(principalKey(ns, ref->principalType, S(ref->principal, ref->principalLength)));
		if (!has(g.players, id)) g.players.push_back(id);
	}
	if (runCommands(h, g, data, length, *msgId)) games[g.id] = g;
	return Success;
}

API int GameBoost_Multiplayer_AsyncGameAction(void* system, const char* data, int length, const char* giid, int giidLength, int* msgId) {
	LOCK;
	Handle* h = handle(system);
	*msgId = 0;
	if (!h) return InvalidArgument;
	*msgId = ++lastMsgId;
	std::string id = S(giid, giidLength);
	auto it = games.find(id);
	if (!h->player) h->events.push_back(exceptionResponse("InvalidAuth", "The auth token was not issued by PRS"));
	else if (it == games.end()) h->events.push_back(exceptionResponse("NoSuchGame", "No game has the id " + id));
	else if (!has(it->second.players, h->player)) h->events.push_back(exceptionResponse("NotAPlayer", "The player is not in game " + id));
	else if (it->second.over) h->events.push_back(exceptionResponse("GameOver", "Game " + id + " is over"));
	else runCommands(h, it->second, data, length, *msgId);
	return Success;
}

API int GameBoost_Multiplayer_AsyncGetGameSummaries(void* system) {
	LOCK;
	Handle* h = handle(system);
	if (!h) return InvalidArgument;
	J summaries = arr();
	for (auto& entry : games) {
		const Game& g = entry.second;
		if (!has(g.players, h->player)) continue;
		const J* data = g.summary.get("data");
		const J* list = g.summary.get("playerList");
		const J* current = g.summary.get("currentPlayer");
		J s = obj(), players = arr();
		for (long long p : g.players) players.a.push_back(num(p));
		s.set("giid", str(g.id));
		s.set("gameData", data && data->t == 'o' ? *data : obj());
		s.set("currentPlayer", current && current->t == 'd' ? *current : num(g.players[0]));
		s.set("playerList", list && list->t == 'a' ? *list : players);
		summaries.a.push_back(s);
	}
	h->events.push_back("{\"msgType\":10,\"protocol\":1,\"summaries\":" + dump(summaries) + "}");
	return Success;
}
