/*
 * Stand-in for the one Windows ntdll.dll call the Configurator makes (RtlGetVersion), built as
 * libntdll-standin.so and mapped for Mono by MeltaTor.Shared.dll.config. It reports the Windows
 * version given by $TC_WINDOWS_VERSION as "major.minor.build[.producttype[.servicepack]]"
 * (product type 1 workstation, 2 domain controller, 3 server), by default 10.0.17763.3 (a
 * Windows Server 2019 machine, where every add-in of the Configurator is supported).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 4)
typedef struct {
    uint32_t dwOSVersionInfoSize;
    uint32_t dwMajorVersion;
    uint32_t dwMinorVersion;
    uint32_t dwBuildNumber;
    uint32_t dwPlatformId;
    uint16_t szCSDVersion[128];
    uint16_t wServicePackMajor;
    uint16_t wServicePackMinor;
    uint16_t wSuiteMask;
    uint8_t wProductType;
    uint8_t wReserved;
} OSVERSIONINFOEXW;
#pragma pack(pop)

int32_t RtlGetVersion(OSVERSIONINFOEXW *info)
{
    unsigned major = 10, minor = 0, build = 17763, type = 3, sp = 0;
    const char *v = getenv("TC_WINDOWS_VERSION");
    if (!info) return (int32_t)0xC000000D; /* STATUS_INVALID_PARAMETER */
    if (v && *v) sscanf(v, "%u.%u.%u.%u.%u", &major, &minor, &build, &type, &sp);
    memset(((uint8_t *)info) + 4, 0, sizeof *info - 4);
    info->dwMajorVersion = major;
    info->dwMinorVersion = minor;
    info->dwBuildNumber = build;
    info->dwPlatformId = 2; /* VER_PLATFORM_WIN32_NT */
    info->wServicePackMajor = (uint16_t)sp;
    info->wProductType = (uint8_t)type;
    return 0;
}
