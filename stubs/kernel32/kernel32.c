/*
 * Stand-in for the Windows kernel32.dll calls made under Mono: FileTimeToSystemTime (the BPA API,
 * mapped by FennoRen.Bpa.BpaApi.dll.config) and LoadLibrary/GetProcAddress/FreeLibrary (010's
 * e_sqlite3 loader, mapped by ZennoRen.dll.config), built as libkernel32-standin.so. A FILETIME
 * counts 100-nanosecond intervals since 1601-01-01 UTC; the SYSTEMTIME is the same instant, broken
 * down in the proleptic Gregorian calendar. LoadLibrary("<dir>/<name>.dll") loads the platform's
 * lib<name>.so where NuGet puts it beside an assembly (<dir>/runtimes/<rid>/native); a bare
 * "<name>.dll" loads lib<name>.so from the library search path.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

#if defined(__aarch64__)
#define RID "linux-arm64"
#elif defined(__i386__)
#define RID "linux-x86"
#else
#define RID "linux-x64"
#endif

typedef struct {
    uint32_t dwLowDateTime;
    uint32_t dwHighDateTime;
} FILETIME;

typedef struct {
    uint16_t wYear;
    uint16_t wMonth;
    uint16_t wDayOfWeek;
    uint16_t wDay;
    uint16_t wHour;
    uint16_t wMinute;
    uint16_t wSecond;
    uint16_t wMilliseconds;
} SYSTEMTIME;

/* Days from 1970-01-01 to the given civil date (Howard Hinnant's algorithm), inverted below. */
static void civil_from_days(int64_t z, int64_t *y, unsigned *m, unsigned *d)
{
    z += 719468;
    const int64_t era = (z >= 0 ? z : z - 146096) / 146097;
    const unsigned doe = (unsigned)(z - era * 146097);
    const unsigned yoe = (doe - doe / 1460 + doe / 36524 - doe / 146096) / 365;
    const int64_t yy = (int64_t)yoe + era * 400;
    const unsigned doy = doe - (365 * yoe + yoe / 4 - yoe / 100);
    const unsigned mp = (5 * doy + 2) / 153;
    *d = doy - (153 * mp + 2) / 5 + 1;
    *m = mp < 10 ? mp + 3 : mp - 9;
    *y = yy + (*m <= 2);
}

int32_t FileTimeToSystemTime(const FILETIME *fileTime, SYSTEMTIME *systemTime)
{
    uint64_t ticks = ((uint64_t)fileTime->dwHighDateTime << 32) | fileTime->dwLowDateTime;
    if (ticks >= 0x8000000000000000ULL)
        return 0;
    /* 11644473600 seconds lie between 1601-01-01 and 1970-01-01. */
    int64_t ms = (int64_t)(ticks / 10000);
    int64_t secs = ms / 1000 - 11644473600LL;
    int64_t days = secs >= 0 ? secs / 86400 : (secs - 86399) / 86400;
    int64_t rem = secs - days * 86400;
    int64_t year;
    unsigned month, day;
    civil_from_days(days, &year, &month, &day);
    systemTime->wYear = (uint16_t)year;
    systemTime->wMonth = (uint16_t)month;
    systemTime->wDay = (uint16_t)day;
    /* 1970-01-01 was a Thursday (4). */
    systemTime->wDayOfWeek = (uint16_t)(((days % 7) + 11) % 7);
    systemTime->wHour = (uint16_t)(rem / 3600);
    systemTime->wMinute = (uint16_t)(rem % 3600 / 60);
    systemTime->wSecond = (uint16_t)(rem % 60);
    systemTime->wMilliseconds = (uint16_t)(ms % 1000);
    return 1;
}

void *LoadLibrary(const char *fileName)
{
    const char *slash = strrchr(fileName, '/');
    const char *name = slash ? slash + 1 : fileName;
    size_t len = strlen(name);
    char path[4096];
    if (len > 4 && strcasecmp(name + len - 4, ".dll") == 0)
        len -= 4;
    if (slash)
        snprintf(path, sizeof path, "%.*sruntimes/" RID "/native/lib%.*s.so",
                 (int)(name - fileName), fileName, (int)len, name);
    else
        snprintf(path, sizeof path, "lib%.*s.so", (int)len, name);
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int32_t FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
