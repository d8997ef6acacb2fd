/*
 * Stand-in for the Windows logon API the Configurator checks accounts with (advapi32.dll
 * LogonUser, kernel32.dll CloseHandle; outside the project), built as libadvapi32-standin.so and
 * mapped for Mono by MeltaTor.Shared.dll.config.
 * The accounts are the lines of <state>/accounts.txt ($TC_STANDIN_STATE or ~/.tc-standins):
 *   <account>|<password>|<logon types>
 * where <account> is "DOMAIN\user" or "user@domain" and <logon types> lists the allowed logons
 * ("interactive", "service"). A logon succeeds only for a listed account, its exact password and
 * an allowed logon type; the token it returns is a handle for CloseHandle.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LOGON32_LOGON_INTERACTIVE 2
#define LOGON32_LOGON_SERVICE 5

static void accounts_file(char *path, size_t size)
{
    const char *root = getenv("TC_STANDIN_STATE");
    if (root && *root) snprintf(path, size, "%s/accounts.txt", root);
    else snprintf(path, size, "%s/.tc-standins/accounts.txt", getenv("HOME") ? getenv("HOME") : "/tmp");
}

int32_t LogonUser(const char *user, const char *domain, const char *password, int32_t type, int32_t provider, void **token)
{
    char path[4096], line[1024], account[600];
    FILE *f;
    int ok = 0;
    (void)provider;
    if (!token || !user) return 0;
    *token = NULL;
    if (domain && *domain) snprintf(account, sizeof account, "%s\\%s", domain, user);
    else snprintf(account, sizeof account, "%s", user);
    accounts_file(path, sizeof path);
    f = fopen(path, "r");
    if (!f) return 0;
    while (!ok && fgets(line, sizeof line, f)) {
        char *name = strtok(line, "|\r\n"), *pass = strtok(NULL, "|\r\n"), *types = strtok(NULL, "|\r\n");
        if (!name || !pass || !types) continue;
        if (strcasecmp(name, account) != 0 || strcmp(pass, password ? password : "") != 0) continue;
        if ((type == LOGON32_LOGON_INTERACTIVE && strstr(types, "interactive")) ||
            (type == LOGON32_LOGON_SERVICE && strstr(types, "service")))
            ok = 1;
    }
    fclose(f);
    if (ok) *token = malloc(1);
    return ok;
}

int32_t LogonUserA(const char *user, const char *domain, const char *password, int32_t type, int32_t provider, void **token)
{
    return LogonUser(user, domain, password, type, provider, token);
}

int32_t CloseHandle(void *handle)
{
    free(handle);
    return 1;
}
