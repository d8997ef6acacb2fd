/*
 * Stand-in for the Windows APIs the installer console (048) and WiX's managed libraries reach
 * under Mono: msi.dll (product, feature and related-product queries over the state file that the
 * Burn engine stand-in keeps), kernel32 (GetVersionEx, LocalFree, AttachConsole), shell32
 * (CommandLineToArgvW) and shlwapi (IsOS, ordinal 437). Wide strings are UTF-16 as Mono marshals
 * them.
 *
 * Installed products: $TC_STANDIN_STATE/msi/products (default ~/.tc-standins), one line each:
 *   ProductCode<TAB>UpgradeCode<TAB>Version<TAB>PackageId<TAB>Feature=State,Feature=State...
 * with State 3 (local) or 2 (absent).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

#define ERROR_SUCCESS 0
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_FEATURE 1606
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_DEFAULT 5

static void narrow(const wchar16 *w, char *out, size_t size)
{
    size_t i = 0;
    if (w)
        for (; w[i] && i + 1 < size; i++)
            out[i] = (char)(w[i] < 128 ? w[i] : '?');
    out[i] = 0;
}

static void widen(const char *s, wchar16 *out)
{
    size_t i = 0;
    for (; s[i]; i++)
        out[i] = (unsigned char)s[i];
    out[i] = 0;
}

static void products_path(char *path, size_t size)
{
    const char *root = getenv("TC_STANDIN_STATE");
    if (root && *root)
        snprintf(path, size, "%s/msi/products", root);
    else
        snprintf(path, size, "%s/.tc-standins/msi/products", getenv("HOME") ? getenv("HOME") : ".");
}

typedef struct
{
    char code[64], upgrade[64], version[64], package[128], features[2048];
} product;

/* Reads the index-th product line that matches code (or upgrade code); returns 1 when found. */
static int find_product(const char *code, const char *upgrade, int index, product *p)
{
    char path[1024], line[4096];
    products_path(path, sizeof path);
    FILE *f = fopen(path, "r");
    if (!f)
        return 0;
    int seen = 0, found = 0;
    while (fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        memset(p, 0, sizeof *p);
        char *fields[5] = {0};
        char *s = line;
        for (int i = 0; i < 5 && s; i++)
        {
            fields[i] = s;
            s = strchr(s, '\t');
            if (s)
                *s++ = 0;
        }
        if (!fields[3])
            continue;
        snprintf(p->code, sizeof p->code, "%s", fields[0]);
        snprintf(p->upgrade, sizeof p->upgrade, "%s", fields[1]);
        snprintf(p->version, sizeof p->version, "%s", fields[2]);
        snprintf(p->package, sizeof p->package, "%s", fields[3]);
        snprintf(p->features, sizeof p->features, "%s", fields[4] ? fields[4] : "");
        if ((code && strcasecmp(code, p->code) == 0) || (upgrade && strcasecmp(upgrade, p->upgrade) == 0))
        {
            if (seen++ == index)
            {
                found = 1;
                break;
            }
        }
    }
    fclose(f);
    return found;
}

/* The index-th "Feature=State" entry of a product; returns 1 when present. */
static int feature_at(const product *p, int index, char *name, size_t size, int *state)
{
    char copy[2048];
    snprintf(copy, sizeof copy, "%s", p->features);
    int i = 0;
    for (char *tok = strtok(copy, ","); tok; tok = strtok(NULL, ","), i++)
    {
        if (i != index)
            continue;
        char *eq = strchr(tok, '=');
        *state = eq ? atoi(eq + 1) : 3;
        if (eq)
            *eq = 0;
        snprintf(name, size, "%s", tok);
        return 1;
    }
    return 0;
}

int MsiQueryProductStateW(const wchar16 *szProduct)
{
    char code[64];
    product p;
    narrow(szProduct, code, sizeof code);
    return find_product(code, NULL, 0, &p) ? INSTALLSTATE_DEFAULT : INSTALLSTATE_UNKNOWN;
}

unsigned int MsiEnumFeaturesW(const wchar16 *szProduct, unsigned int index, wchar16 *featureBuf, wchar16 *parentBuf)
{
    char code[64], name[256];
    int state;
    product p;
    narrow(szProduct, code, sizeof code);
    if (!find_product(code, NULL, 0, &p))
        return ERROR_UNKNOWN_PRODUCT;
    if (!feature_at(&p, (int)index, name, 39, &state))
        return ERROR_NO_MORE_ITEMS;
    widen(name, featureBuf);
    if (parentBuf)
        parentBuf[0] = 0;
    return ERROR_SUCCESS;
}

int MsiQueryFeatureStateW(const wchar16 *szProduct, const wchar16 *szFeature)
{
    char code[64], wanted[256], name[256];
    int state;
    product p;
    narrow(szProduct, code, sizeof code);
    narrow(szFeature, wanted, sizeof wanted);
    if (!find_product(code, NULL, 0, &p))
        return INSTALLSTATE_UNKNOWN;
    for (int i = 0; feature_at(&p, i, name, sizeof name, &state); i++)
        if (strcmp(name, wanted) == 0)
            return state;
    return INSTALLSTATE_UNKNOWN;
}

static unsigned int enum_related(const char *upgrade, unsigned int index, char *code)
{
    product p;
    if (!find_product(NULL, upgrade, (int)index, &p))
        return ERROR_NO_MORE_ITEMS;
    strcpy(code, p.code);
    return ERROR_SUCCESS;
}

unsigned int MsiEnumRelatedProductsW(const wchar16 *upgradeCode, unsigned int reserved, unsigned int index, wchar16 *productBuf)
{
    char upgrade[64], code[64];
    narrow(upgradeCode, upgrade, sizeof upgrade);
    unsigned int r = enum_related(upgrade, index, code);
    if (r == ERROR_SUCCESS)
        widen(code, productBuf);
    return r;
}

unsigned int MsiEnumRelatedProductsA(const char *upgradeCode, unsigned int reserved, unsigned int index, char *productBuf)
{
    char code[64];
    unsigned int r = enum_related(upgradeCode, index, code);
    if (r == ERROR_SUCCESS)
        strcpy(productBuf, code);
    return r;
}

/* kernel32 */
typedef struct
{
    int size, major, minor, build, platform;
    char csd[128];
} osversioninfo;

/* Reports Windows Server 2019 (10.0.17763), the system the console is meant for. */
short GetVersionEx(osversioninfo *info)
{
    info->major = 10;
    info->minor = 0;
    info->build = 17763;
    info->platform = 2;
    info->csd[0] = 0;
    return 1;
}

void *LocalFree(void *mem)
{
    free(mem);
    return NULL;
}

int AttachConsole(int processId)
{
    return 0;
}

/* shlwapi IsOS: the stand-in system is a server edition (OS_ANYSERVER = 29). */
int IsOS_standin(int os) __asm__("\"#437\"");
int IsOS_standin(int os)
{
    return os == 29;
}

/* shell32 CommandLineToArgvW with the Windows rules for quotes and backslashes. Returns one block
 * (pointer table followed by the strings) that LocalFree releases. */
wchar16 **CommandLineToArgvW(const wchar16 *cmd, int *argc)
{
    size_t len = 0;
    while (cmd && cmd[len])
        len++;
    size_t maxArgs = len / 2 + 2;
    wchar16 **argv = malloc(maxArgs * sizeof(wchar16 *) + (len + maxArgs + 1) * sizeof(wchar16));
    if (!argv)
        return NULL;
    wchar16 *out = (wchar16 *)(argv + maxArgs);
    int n = 0;
    size_t i = 0;
    while (i < len)
    {
        while (i < len && (cmd[i] == ' ' || cmd[i] == '\t'))
            i++;
        if (i >= len)
            break;
        argv[n++] = out;
        int quoted = 0;
        while (i < len && (quoted || (cmd[i] != ' ' && cmd[i] != '\t')))
        {
            size_t slashes = 0;
            while (i < len && cmd[i] == '\\')
            {
                slashes++;
                i++;
            }
            if (i < len && cmd[i] == '"')
            {
                for (size_t k = 0; k < slashes / 2; k++)
                    *out++ = '\\';
                if (slashes % 2)
                    *out++ = '"';
                else
                    quoted = !quoted;
                i++;
            }
            else
            {
                for (size_t k = 0; k < slashes; k++)
                    *out++ = '\\';
                if (i < len && (quoted || (cmd[i] != ' ' && cmd[i] != '\t')))
                    *out++ = cmd[i++];
            }
        }
        *out++ = 0;
    }
    *argc = n;
    return argv;
}
