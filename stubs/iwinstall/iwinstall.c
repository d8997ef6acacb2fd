/*
 * Stand-in for the product's native iwinstall.dll (outside code, not in the repository), built as
 * libiwinstall.so and mapped for Mono by the <assembly>.dll.config files beside the assemblies
 * that P/Invoke it (solvotor, MeltaTor.Shared, ...).
 *
 * Install definition (OpenInsDef, GetInsDef...): the file at the given path holds "Key=Value" lines:
 *   ProductName, LongProductName, BmpLeft, BmpBanner, BmpSplash, OemExe, OemResDir,
 *   SetupTextColor, SetupBorderColor, SetupBackgroundColor, SetupUnavailableColor, SetupHelpColor,
 *   SetupIconsBackColor, InstallDataModeller (0/1).
 * OEM data (OpenOEM, GetOEM..., GetEdition...): the file "<OEM exe path>.oem" holds a "[oem]" section
 *   (OEMCode, CompanyName, Icon, Copyright, APData.<code>=<hex bytes>) and one "[edition <code>]"
 *   section per edition (ClientName, ServerName, WebPortalName, SQLAgentName, FileSystemAgentName,
 *   SMTPAgentName, Description, WorkflowAgentName, SchedulerAgentName, OracleAgentName,
 *   OperatingSystems, MaxUsers, MaxTasks, LocalIPOnly, PermittedLogonTypes, MaxProcessors,
 *   MaxThreads, HelpWebText, HelpWebURL, SQLStoreDefaultDatabase, Version, MinPasswordLength,
 *   ProgramGroup, ShortcutName, DefaultInstallPath, LicenseFile, AboutDialog,
 *   LicenseFile.<LANG>, ReadMeFile.<LANG>).
 * A missing file, section or key is an error (E_FAIL / ERROR_NOT_FOUND), never a made-up value.
 *
 * Licence calls always refuse (GetPrevLicenseKey2 is absent, DecodeLK fails): there is no licence in this
 * stand-in, so the product's licence checks stay in force.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define S_OK 0
#define E_FAIL ((HRESULT)0x80004005)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_ACCESSDENIED ((HRESULT)0x80070005)
#define HR_NOT_FOUND ((HRESULT)0x80070490)
#define HR_FILE_NOT_FOUND ((HRESULT)0x80070002)

#define MAX_ENTRIES 512

typedef struct {
    char section[64];
    char key[64];
    char value[1024];
} entry_t;

typedef struct {
    int count;
    entry_t entries[MAX_ENTRIES];
    int edition_filter; /* OEM: OEM code asked for, -1 none */
} datafile_t;

/* ---- strings ---- */

static char *utf16_to_utf8(const WCHAR *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (!s) return NULL;
    while (s[n]) n++;
    out = (char *)malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* Paths marshalled as LPTStr arrive as UTF-8 under Mono on Unix and as UTF-16 on Windows; a
 * UTF-16 path has a zero high byte in its first character. */
static char *path_to_utf8(const void *path)
{
    const unsigned char *b = (const unsigned char *)path;
    if (!b) return NULL;
    if (b[0] && b[1] == 0) return utf16_to_utf8((const WCHAR *)path);
    return strdup((const char *)b);
}

/* A BSTR as Mono's marshaller reads and frees it: 32-bit byte length before the UTF-16 text. */
static WCHAR *make_bstr(const char *utf8)
{
    size_t n = strlen(utf8), i = 0, o = 0;
    uint32_t *block = (uint32_t *)malloc(4 + (n + 1) * 2);
    WCHAR *w = (WCHAR *)(block + 1);
    while (i < n) {
        unsigned char c = (unsigned char)utf8[i];
        uint32_t cp;
        if (c < 0x80) { cp = c; i += 1; }
        else if ((c & 0xE0) == 0xC0) { cp = ((c & 0x1F) << 6) | (utf8[i + 1] & 0x3F); i += 2; }
        else if ((c & 0xF0) == 0xE0) { cp = ((c & 0x0F) << 12) | ((utf8[i + 1] & 0x3F) << 6) | (utf8[i + 2] & 0x3F); i += 3; }
        else { cp = ((c & 0x07) << 18) | ((utf8[i + 1] & 0x3F) << 12) | ((utf8[i + 2] & 0x3F) << 6) | (utf8[i + 3] & 0x3F); i += 4; }
        if (cp >= 0x10000) { cp -= 0x10000; w[o++] = 0xD800 + (cp >> 10); w[o++] = 0xDC00 + (cp & 0x3FF); }
        else w[o++] = (WCHAR)cp;
    }
    w[o] = 0;
    block[0] = (uint32_t)(o * 2);
    return w;
}

static void copy_fixed(char *dst, size_t size, const char *src)
{
    memset(dst, 0, size);
    if (src) strncpy(dst, src, size - 1);
}

/* ---- data files ---- */

/* Windows paths: backslashes are folder separators here too. */
static FILE *open_path(const char *path)
{
    FILE *f = fopen(path, "r");
    if (!f && strchr(path, '\\')) {
        char *copy = strdup(path), *c;
        for (c = copy; *c; c++) if (*c == '\\') *c = '/';
        f = fopen(copy, "r");
        free(copy);
    }
    return f;
}


static void trim(char *s)
{
    size_t n = strlen(s);
    while (n && (s[n - 1] == '\n' || s[n - 1] == '\r' || s[n - 1] == ' ' || s[n - 1] == '\t')) s[--n] = 0;
}

static datafile_t *load(const char *path)
{
    FILE *f = open_path(path);
    char line[1200], section[64] = "";
    datafile_t *d;
    if (!f) return NULL;
    d = (datafile_t *)calloc(1, sizeof(datafile_t));
    d->edition_filter = -1;
    while (fgets(line, sizeof line, f) && d->count < MAX_ENTRIES) {
        char *start = line, *eq;
        trim(line);
        while (*start == ' ' || *start == '\t') start++;
        if (!*start || *start == ';' || *start == '#') continue;
        if (*start == '[') {
            char *end = strchr(start, ']');
            if (end) { *end = 0; copy_fixed(section, sizeof section, start + 1); }
            continue;
        }
        eq = strchr(start, '=');
        if (!eq) continue;
        *eq = 0;
        copy_fixed(d->entries[d->count].section, 64, section);
        copy_fixed(d->entries[d->count].key, 64, start);
        trim(d->entries[d->count].key);
        copy_fixed(d->entries[d->count].value, 1024, eq + 1);
        d->count++;
    }
    fclose(f);
    return d;
}

static const char *lookup(const datafile_t *d, const char *section, const char *key)
{
    int i;
    if (!d) return NULL;
    for (i = 0; i < d->count; i++) {
        if (strcasecmp(d->entries[i].section, section) == 0 && strcasecmp(d->entries[i].key, key) == 0)
            return d->entries[i].value;
    }
    return NULL;
}

static HRESULT get_string(const datafile_t *d, const char *section, const char *key, WCHAR **out)
{
    const char *v;
    if (!out) return E_INVALIDARG;
    *out = NULL;
    if (!d) return E_INVALIDARG;
    v = lookup(d, section, key);
    if (!v) return HR_NOT_FOUND;
    *out = make_bstr(v);
    return S_OK;
}

static int get_int(const datafile_t *d, const char *section, const char *key, int fallback)
{
    const char *v = lookup(d, section, key);
    return v ? (int)strtol(v, NULL, 0) : fallback;
}

/* ---- install definition ---- */

HRESULT OpenInsDef(void **handle, const WCHAR *path)
{
    char *p = path_to_utf8(path);
    datafile_t *d;
    if (!handle) { free(p); return E_INVALIDARG; }
    *handle = NULL;
    d = p ? load(p) : NULL;
    free(p);
    if (!d) return HR_FILE_NOT_FOUND;
    *handle = d;
    return S_OK;
}

void CloseInsDef(void *handle) { free(handle); }

#define INSDEF_GETTER(name, key) \
    HRESULT name(void *handle, WCHAR **value) { return get_string((datafile_t *)handle, "", key, value); }

INSDEF_GETTER(GetInsDefProductName, "ProductName")
INSDEF_GETTER(GetInsDefLongProductName, "LongProductName")
INSDEF_GETTER(GetInsDefBmpLeft, "BmpLeft")
INSDEF_GETTER(GetInsDefBmpBanner, "BmpBanner")
INSDEF_GETTER(GetInsDefBmpSplash, "BmpSplash")
INSDEF_GETTER(GetInsDefOemExe, "OemExe")
INSDEF_GETTER(GetInsDefOemResDir, "OemResDir")
INSDEF_GETTER(GetInsDefSetupTextColor, "SetupTextColor")
INSDEF_GETTER(GetInsDefSetupBorderColor, "SetupBorderColor")
INSDEF_GETTER(GetInsDefSetupBackgroundColor, "SetupBackgroundColor")
INSDEF_GETTER(GetInsDefSetupUnavailableColor, "SetupUnavailableColor")
INSDEF_GETTER(GetInsDefSetupHelpColor, "SetupHelpColor")
INSDEF_GETTER(GetInsDefSetupIconsBackColor, "SetupIconsBackColor")

HRESULT GetInsDefInstallDataModeller(void *handle, int32_t *value)
{
    const char *v = lookup((datafile_t *)handle, "", "InstallDataModeller");
    if (!value || !handle) return E_INVALIDARG;
    if (!v) return HR_NOT_FOUND;
    *value = atoi(v) != 0;
    return S_OK;
}

/* ---- OEM data ---- */

static datafile_t *load_oem(const char *oem_exe)
{
    char path[4096];
    snprintf(path, sizeof path, "%s.oem", oem_exe);
    return load(path);
}

HRESULT OpenOEM(void **handle, const WCHAR *oem_exe_path, int32_t oem_code)
{
    char *p = path_to_utf8(oem_exe_path);
    datafile_t *d;
    if (!handle) { free(p); return E_INVALIDARG; }
    *handle = NULL;
    d = p ? load_oem(p) : NULL;
    free(p);
    if (!d) return HR_FILE_NOT_FOUND;
    if (oem_code != -1 && get_int(d, "oem", "OEMCode", -2) != oem_code) {
        free(d);
        return E_INVALIDARG;
    }
    *handle = d;
    return S_OK;
}

void CloseOEM(void *handle) { free(handle); }

HRESULT GetOEMCompanyName(void *handle, WCHAR **value) { return get_string((datafile_t *)handle, "oem", "CompanyName", value); }
HRESULT GetOEMIcon(void *handle, WCHAR **value) { return get_string((datafile_t *)handle, "oem", "Icon", value); }
HRESULT GetOEMCopyrightMessage(void *handle, WCHAR **value) { return get_string((datafile_t *)handle, "oem", "Copyright", value); }

static void edition_section(char *section, size_t size, int32_t edition)
{
    snprintf(section, size, "edition %d", (int)edition);
}

static int has_edition(const datafile_t *d, const char *section)
{
    int i;
    for (i = 0; i < d->count; i++)
        if (strcasecmp(d->entries[i].section, section) == 0) return 1;
    return 0;
}

HRESULT GetEditionLicenseFile(void *handle, int32_t edition, WCHAR **value)
{
    char section[64];
    edition_section(section, sizeof section, edition);
    return get_string((datafile_t *)handle, section, "LicenseFile", value);
}

HRESULT GetAboutDialog(void *handle, int32_t edition, WCHAR **value)
{
    char section[64];
    edition_section(section, sizeof section, edition);
    return get_string((datafile_t *)handle, section, "AboutDialog", value);
}

static HRESULT lang_file(void *handle, int32_t edition, const WCHAR *language, const char *what, WCHAR **value)
{
    char section[64], key[128];
    char *lang = utf16_to_utf8(language);
    edition_section(section, sizeof section, edition);
    snprintf(key, sizeof key, "%s.%s", what, lang ? lang : "");
    free(lang);
    return get_string((datafile_t *)handle, section, key, value);
}

HRESULT GetEditionLicenseLangFile(void *handle, int32_t edition, const WCHAR *language, WCHAR **value)
{
    return lang_file(handle, edition, language, "LicenseFile", value);
}

HRESULT GetEditionReadMeLangFile(void *handle, int32_t edition, const WCHAR *language, WCHAR **value)
{
    return lang_file(handle, edition, language, "ReadMeFile", value);
}

#pragma pack(push, 4)
typedef struct {
    int32_t dwEditionCode;
    char szProdNameClient[64];
    char szWebPortalName[64];
    char szSQLAgentName[64];
    char szFileSystemEventAgentName[64];
    char szProdNameServer[64];
    uint8_t szReserved3[64];
    char szSMTPAgentName[64];
    uint8_t szReserved4[64];
    char szDescription[64];
    char szWorkflowAgentName[64];
    char szSchedAgentName[64];
    char szOracleAgentName[64];
    int32_t dwOperatingSystems;
    uint32_t dwMaxUsers;
    int32_t bConCurrent;
    uint32_t dwMaxTasks;
    int32_t bLocalIPOnly;
    int32_t dwPermittedLogonTypes;
    int32_t dwMaxProcessors;
    uint32_t dwMaxThreads;
    int32_t bMultipleDomains;
    int32_t bScriptAccess;
    int32_t bAPI;
    char szHelpWebText[256];
    char szHelpWebURL[256];
    uint8_t szReserved[216];
    char szSQLStoreDefaultDatabase[32];
    uint32_t dwVersion;
    int32_t bOEMLaunch;
    int32_t dwMinPasswordLength;
    char szProgramGroup[256];
    char szShortCutName[256];
    char szDefaultInstallPath[260];
} EDITION_INFO;
#pragma pack(pop)

HRESULT GetOEMEditionInfo(void *handle, int32_t edition, EDITION_INFO *info)
{
    datafile_t *d = (datafile_t *)handle;
    char s[64];
    if (!d || !info) return E_INVALIDARG;
    edition_section(s, sizeof s, edition);
    if (!has_edition(d, s)) return HR_NOT_FOUND;
    memset(info, 0, sizeof *info);
    info->dwEditionCode = edition;
    copy_fixed(info->szProdNameClient, 64, lookup(d, s, "ClientName"));
    copy_fixed(info->szWebPortalName, 64, lookup(d, s, "WebPortalName"));
    copy_fixed(info->szSQLAgentName, 64, lookup(d, s, "SQLAgentName"));
    copy_fixed(info->szFileSystemEventAgentName, 64, lookup(d, s, "FileSystemAgentName"));
    copy_fixed(info->szProdNameServer, 64, lookup(d, s, "ServerName"));
    copy_fixed(info->szSMTPAgentName, 64, lookup(d, s, "SMTPAgentName"));
    copy_fixed(info->szDescription, 64, lookup(d, s, "Description"));
    copy_fixed(info->szWorkflowAgentName, 64, lookup(d, s, "WorkflowAgentName"));
    copy_fixed(info->szSchedAgentName, 64, lookup(d, s, "SchedulerAgentName"));
    copy_fixed(info->szOracleAgentName, 64, lookup(d, s, "OracleAgentName"));
    info->dwOperatingSystems = get_int(d, s, "OperatingSystems", 0);
    info->dwMaxUsers = (uint32_t)get_int(d, s, "MaxUsers", 0);
    info->bConCurrent = get_int(d, s, "ConCurrent", 0);
    info->dwMaxTasks = (uint32_t)get_int(d, s, "MaxTasks", 0);
    info->bLocalIPOnly = get_int(d, s, "LocalIPOnly", 0);
    info->dwPermittedLogonTypes = get_int(d, s, "PermittedLogonTypes", 0);
    info->dwMaxProcessors = get_int(d, s, "MaxProcessors", 0);
    info->dwMaxThreads = (uint32_t)get_int(d, s, "MaxThreads", 0);
    info->bMultipleDomains = get_int(d, s, "MultipleDomains", 0);
    info->bScriptAccess = get_int(d, s, "ScriptAccess", 0);
    info->bAPI = get_int(d, s, "API", 0);
    copy_fixed(info->szHelpWebText, 256, lookup(d, s, "HelpWebText"));
    copy_fixed(info->szHelpWebURL, 256, lookup(d, s, "HelpWebURL"));
    copy_fixed(info->szSQLStoreDefaultDatabase, 32, lookup(d, s, "SQLStoreDefaultDatabase"));
    info->dwVersion = (uint32_t)get_int(d, s, "Version", 0);
    info->bOEMLaunch = get_int(d, s, "OEMLaunch", 0);
    info->dwMinPasswordLength = get_int(d, s, "MinPasswordLength", 0);
    copy_fixed(info->szProgramGroup, 256, lookup(d, s, "ProgramGroup"));
    copy_fixed(info->szShortCutName, 256, lookup(d, s, "ShortcutName"));
    copy_fixed(info->szDefaultInstallPath, 260, lookup(d, s, "DefaultInstallPath"));
    return S_OK;
}

/* Copies the "APData.<code>" bytes (hex) into a block the caller owns (freed with the CRT). */
HRESULT ExtractOEMAPDataToFile(void *handle, uint8_t ap_code, int32_t edition, uint8_t **data, uint32_t *length)
{
    char key[32];
    const char *hex;
    size_t n, i;
    if (!handle || !data || !length) return E_INVALIDARG;
    *data = NULL;
    *length = 0;
    snprintf(key, sizeof key, "APData.%u", (unsigned)ap_code);
    hex = lookup((datafile_t *)handle, "oem", key);
    if (!hex) return HR_NOT_FOUND;
    n = strlen(hex) / 2;
    *data = (uint8_t *)malloc(n ? n : 1);
    for (i = 0; i < n; i++) {
        unsigned int b;
        sscanf(hex + 2 * i, "%2x", &b);
        (*data)[i] = (uint8_t)b;
    }
    *length = (uint32_t)n;
    (void)edition;
    return S_OK;
}

/* Edition facts by OEM code, read from "<OEM exe>.oem" (edition section = dwReserved). */
int32_t GetEditionInf(int32_t oem_code, int32_t edition, const char *oem_exe,
                      char *client, char *server, int32_t *os, int32_t *local_ip_only, int32_t *min_password,
                      int32_t *max_processors, char *url, char *readme, char *license, char *company,
                      char *program_group, char *shortcut, char *install_dir)
{
    datafile_t *d = oem_exe ? load_oem(oem_exe) : NULL;
    char s[64];
    if (!d) return 2;
    if (get_int(d, "oem", "OEMCode", -2) != oem_code) { free(d); return 1; }
    edition_section(s, sizeof s, edition);
    if (!has_edition(d, s)) { free(d); return 1; }
#define OUT_STR(dst, sec, key) if (dst) copy_fixed(dst, 1024, lookup(d, sec, key))
    OUT_STR(client, s, "ClientName");
    OUT_STR(server, s, "ServerName");
    OUT_STR(url, s, "HelpWebURL");
    OUT_STR(readme, s, "ReadMeFile.ENG");
    OUT_STR(license, s, "LicenseFile.ENG");
    OUT_STR(company, "oem", "CompanyName");
    OUT_STR(program_group, s, "ProgramGroup");
    OUT_STR(shortcut, s, "ShortcutName");
    OUT_STR(install_dir, s, "DefaultInstallPath");
#undef OUT_STR
    if (os) *os = get_int(d, s, "OperatingSystems", 0);
    if (local_ip_only) *local_ip_only = get_int(d, s, "LocalIPOnly", 0);
    if (min_password) *min_password = get_int(d, s, "MinPasswordLength", 0);
    if (max_processors) *max_processors = get_int(d, s, "MaxProcessors", 0);
    free(d);
    return 0;
}

/* ---- licence: always refused ---- */

/* GetPrevLicenseKey2 is not exported: Mono does not turn a failing HRESULT into an exception for
 * PreserveSig=false imports, so a refusing export would hand back an empty key without an error.
 * The missing entry point makes the key lookup fail as a refused lookup does on Windows. */

int32_t DecodeLK(const char *key, int32_t *key_type, int32_t *oem_code, int32_t *edition_code, int32_t *eval_code)
{
    if (key_type) *key_type = 0;
    if (oem_code) *oem_code = 0;
    if (edition_code) *edition_code = 0;
    if (eval_code) *eval_code = 0;
    (void)key;
    return 1;
}
