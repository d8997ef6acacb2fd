/*
 * Stand-in for the Windows Installer (msi.dll, outside the project: the MSRS and Crystal add-ins
 * install, remove and detect runtime packages with it), built as libmsi-standin.so and mapped for
 * Mono by MeltaTor.Shared.dll.config.
 *
 * A "package" is a text file of "Key=Value" lines: ProductCode, ProductName, ProductVersion
 * (an .msi stand-in). Installed products are kept one a line, "code|name|version", in
 * <state>/msi/products.txt ($TC_STANDIN_STATE or ~/.tc-standins), so an install changes the
 * next detection. DllGetVersion reports $TC_MSI_VERSION ("major.minor.build", default 5.0.17763).
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

typedef uint16_t WCHAR;
typedef uint32_t UINT;

#define ERROR_SUCCESS 0
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_PROPERTY 1608
#define ERROR_INSTALL_PACKAGE_OPEN_FAILED 1619
#define ERROR_INSTALL_FAILURE 1603
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_ABSENT 2
#define INSTALLSTATE_DEFAULT 5

#define MAX_PRODUCTS 256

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

typedef struct {
    char code[64];
    char name[256];
    char version[64];
} product_t;

static char *to_utf8(const WCHAR *s)
{
    size_t n = 0, i, o = 0;
    char *out;
    if (!s) return strdup("");
    while (s[n]) n++;
    out = (char *)malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* Copies ASCII/UTF-8 (BMP) text into a caller's UTF-16 buffer of *len characters. */
static UINT to_wide(const char *s, WCHAR *buf, uint32_t *len)
{
    size_t n = 0, i = 0;
    WCHAR tmp[1024];
    while (s[i] && n < 1023) {
        unsigned char c = (unsigned char)s[i];
        if (c < 0x80) { tmp[n++] = c; i++; }
        else if ((c & 0xE0) == 0xC0) { tmp[n++] = ((c & 0x1F) << 6) | (s[i + 1] & 0x3F); i += 2; }
        else { tmp[n++] = ((c & 0x0F) << 12) | ((s[i + 1] & 0x3F) << 6) | (s[i + 2] & 0x3F); i += 3; }
    }
    if (!len) return ERROR_SUCCESS;
    if (!buf || *len <= n) { *len = (uint32_t)n; return buf ? ERROR_MORE_DATA : ERROR_SUCCESS; }
    memcpy(buf, tmp, n * 2);
    buf[n] = 0;
    *len = (uint32_t)n;
    return ERROR_SUCCESS;
}

static void state_file(char *path, size_t size)
{
    const char *root = getenv("TC_STANDIN_STATE");
    char dir[4096];
    if (root && *root) snprintf(dir, sizeof dir, "%s", root);
    else snprintf(dir, sizeof dir, "%s/.tc-standins", getenv("HOME") ? getenv("HOME") : "/tmp");
    mkdir(dir, 0755);
    strncat(dir, "/msi", sizeof dir - strlen(dir) - 1);
    mkdir(dir, 0755);
    snprintf(path, size, "%s/products.txt", dir);
}

static int load(product_t *products)
{
    char path[4200], line[512];
    int count = 0;
    FILE *f;
    state_file(path, sizeof path);
    f = fopen(path, "r");
    if (!f) return 0;
    while (fgets(line, sizeof line, f) && count < MAX_PRODUCTS) {
        char *a = strtok(line, "|\r\n"), *b = strtok(NULL, "|\r\n"), *c = strtok(NULL, "|\r\n");
        if (!a) continue;
        snprintf(products[count].code, 64, "%s", a);
        snprintf(products[count].name, 256, "%s", b ? b : "");
        snprintf(products[count].version, 64, "%s", c ? c : "");
        count++;
    }
    fclose(f);
    return count;
}

static void save(const product_t *products, int count)
{
    char path[4200];
    int i;
    FILE *f;
    state_file(path, sizeof path);
    f = fopen(path, "w");
    if (!f) return;
    for (i = 0; i < count; i++) fprintf(f, "%s|%s|%s\n", products[i].code, products[i].name, products[i].version);
    fclose(f);
}

static int find(const product_t *products, int count, const char *code)
{
    int i;
    for (i = 0; i < count; i++)
        if (strcasecmp(products[i].code, code) == 0) return i;
    return -1;
}

static int remove_product(const char *code)
{
    product_t products[MAX_PRODUCTS];
    int count = load(products), at = find(products, count, code);
    if (at < 0) return 0;
    memmove(&products[at], &products[at + 1], (size_t)(count - at - 1) * sizeof(product_t));
    save(products, count - 1);
    return 1;
}

UINT MsiInstallProductW(const WCHAR *package_path, const WCHAR *command_line)
{
    char *path = to_utf8(package_path), *cmd = to_utf8(command_line), line[512];
    product_t p, products[MAX_PRODUCTS];
    FILE *f = open_path(path);
    int count, at;
    free(path);
    memset(&p, 0, sizeof p);
    if (!f) { free(cmd); return ERROR_INSTALL_PACKAGE_OPEN_FAILED; }
    while (fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        line[strcspn(line, "\r\n")] = 0;
        if (!eq) continue;
        *eq = 0;
        if (strcasecmp(line, "ProductCode") == 0) snprintf(p.code, 64, "%s", eq + 1);
        else if (strcasecmp(line, "ProductName") == 0) snprintf(p.name, 256, "%s", eq + 1);
        else if (strcasecmp(line, "ProductVersion") == 0) snprintf(p.version, 64, "%s", eq + 1);
    }
    fclose(f);
    if (!p.code[0]) { free(cmd); return ERROR_INSTALL_PACKAGE_OPEN_FAILED; }
    if (strcasestr(cmd, "REMOVE=ALL")) {
        free(cmd);
        return remove_product(p.code) ? ERROR_SUCCESS : ERROR_UNKNOWN_PRODUCT;
    }
    free(cmd);
    count = load(products);
    at = find(products, count, p.code);
    if (at < 0) {
        if (count >= MAX_PRODUCTS) return ERROR_INSTALL_FAILURE;
        at = count++;
    }
    products[at] = p;
    save(products, count);
    return ERROR_SUCCESS;
}

UINT MsiConfigureProductW(const WCHAR *product_code, int level, int state)
{
    char *code = to_utf8(product_code);
    product_t products[MAX_PRODUCTS];
    int count = load(products), known = find(products, count, code) >= 0;
    UINT result = ERROR_SUCCESS;
    (void)level;
    if (!known) result = ERROR_UNKNOWN_PRODUCT;
    else if (state == INSTALLSTATE_ABSENT) remove_product(code);
    free(code);
    return result;
}

int MsiQueryProductStateW(const WCHAR *product_code)
{
    char *code = to_utf8(product_code);
    product_t products[MAX_PRODUCTS];
    int count = load(products), at = find(products, count, code);
    free(code);
    return at >= 0 ? INSTALLSTATE_DEFAULT : INSTALLSTATE_UNKNOWN;
}

UINT MsiGetProductInfoW(const WCHAR *product_code, const WCHAR *property, WCHAR *buf, uint32_t *len)
{
    char *code = to_utf8(product_code), *prop = to_utf8(property);
    product_t products[MAX_PRODUCTS];
    int count = load(products), at = find(products, count, code);
    UINT result;
    free(code);
    if (at < 0) result = ERROR_UNKNOWN_PRODUCT;
    else if (strcmp(prop, "VersionString") == 0) result = to_wide(products[at].version, buf, len);
    else if (strcmp(prop, "ProductName") == 0 || strcmp(prop, "InstalledProductName") == 0) result = to_wide(products[at].name, buf, len);
    else result = ERROR_UNKNOWN_PROPERTY;
    free(prop);
    return result;
}

/* buf receives the product code; it holds at least 39 characters, as a GUID string needs. */
UINT MsiEnumProductsW(uint32_t index, WCHAR *buf)
{
    product_t products[MAX_PRODUCTS];
    int count = load(products);
    uint32_t len = 39;
    if ((int)index >= count) return ERROR_NO_MORE_ITEMS;
    return to_wide(products[index].code, buf, &len);
}

typedef struct {
    uint32_t cbSize;
    uint32_t dwMajorVersion;
    uint32_t dwMinorVersion;
    uint32_t dwBuildNumber;
    uint32_t dwPlatformID;
} DLLVERSIONINFO;

int32_t DllGetVersion(DLLVERSIONINFO *info)
{
    unsigned major = 5, minor = 0, build = 17763;
    const char *v = getenv("TC_MSI_VERSION");
    if (!info) return (int32_t)0x80070057;
    if (v && *v) sscanf(v, "%u.%u.%u", &major, &minor, &build);
    info->dwMajorVersion = major;
    info->dwMinorVersion = minor;
    info->dwBuildNumber = build;
    info->dwPlatformID = 2;
    return 0;
}
