/*
 * Stand-in for the Windows API on machines without Windows: the kernel32, advapi32, user32 and
 * ntdll functions that the libraries' P/Invoke declarations import, and nothing else. One shared
 * library is loaded under the four DLL names, so they share one state.
 *
 * State lives in the directory named by WIN32_STANDIN_DIR:
 *   RSMB                  what GetSystemFirmwareTable('RSMB', 0, ...) returns (RawSMBIOSData
 *                         header, then the table)
 *   efivars/<Name>-<guid> a firmware variable's data (GUID lower case, without braces)
 *   power                 "ACLineStatus BatteryFlag BatteryLifePercent", in decimal
 *   shutdown              one line appended for each shutdown request; nothing is shut down
 * Privileges, the execution state and the last error are kept in the process. Errors are set in
 * errno, which .NET reads as the last Win32 error for declarations with SetLastError = true.
 */
#include <ctype.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_ENVVAR_NOT_FOUND 203
#define ERROR_NO_SUCH_PRIVILEGE 1313
#define ERROR_PRIVILEGE_NOT_HELD 1314

#define TOKEN_ADJUST_PRIVILEGES 0x20
#define SE_PRIVILEGE_ENABLED 0x2
#define ES_CONTINUOUS 0x80000000u

typedef uint16_t WCHAR;
typedef int BOOL;

typedef struct
{
    uint32_t PrivilegeCount;
    struct
    {
        uint32_t LowPart;
        int32_t HighPart;
        uint32_t Attributes;
    } Privileges[1];
} TOKEN_PRIVILEGES;

typedef struct
{
    uint8_t ACLineStatus;
    uint8_t BatteryFlag;
    uint8_t BatteryLifePercent;
    uint8_t SystemStatusFlag;
    int32_t BatteryLifeTime;
    int32_t BatteryFullLifeTime;
} SYSTEM_POWER_STATUS;

/* The privileges that OS.cs names, with their Windows LUIDs. */
static const struct
{
    const char *name;
    uint32_t luid;
} privileges[] = {
    {"SeBackupPrivilege", 17},
    {"SeRestorePrivilege", 18},
    {"SeShutdownPrivilege", 19},
    {"SeSystemEnvironmentPrivilege", 22},
};

static void *const token = (void *)0x70;
static int token_open;
static uint32_t token_access;
static uint32_t enabled_privileges; /* bit n set: LUID n enabled */
static uint32_t execution_state = ES_CONTINUOUS;

static int fail(int error)
{
    errno = error;
    return 0;
}

static int privilege_enabled(uint32_t luid)
{
    return (enabled_privileges >> luid) & 1;
}

/* Builds "<WIN32_STANDIN_DIR>/<name>"; 0 when the variable is not set. */
static int state_path(char *path, size_t size, const char *name)
{
    const char *dir = getenv("WIN32_STANDIN_DIR");

    return dir != NULL && (size_t)snprintf(path, size, "%s/%s", dir, name) < size;
}

/* The UTF-16 name and GUID as "efivars/<Name>-<guid>", the GUID lower case without braces. */
static int efivar_path(char *path, size_t size, const WCHAR *name, const WCHAR *guid)
{
    char file[512];
    size_t n = 0;

    n += snprintf(file, sizeof file, "efivars/");
    for (; *name != 0 && n < sizeof file - 2; name++)
        file[n++] = (char)*name;
    file[n++] = '-';
    for (; *guid != 0 && n < sizeof file - 1; guid++)
        if (*guid != '{' && *guid != '}')
            file[n++] = (char)tolower((char)*guid);
    file[n] = 0;

    return state_path(path, size, file);
}

/* Reads a whole state file into buffer when it fits; returns its size, or -1 when it is missing. */
static long read_state(const char *path, void *buffer, size_t size)
{
    FILE *file = fopen(path, "rb");
    long length;

    if (file == NULL)
        return -1;

    fseek(file, 0, SEEK_END);
    length = ftell(file);
    rewind(file);
    if (buffer != NULL && (size_t)length <= size && fread(buffer, 1, (size_t)length, file) != (size_t)length)
        length = -1;
    fclose(file);

    return length;
}

static void record_shutdown(const char *line)
{
    char path[4096];
    FILE *file;

    if (state_path(path, sizeof path, "shutdown") && (file = fopen(path, "a")) != NULL)
    {
        fputs(line, file);
        fclose(file);
    }
}

/* kernel32 */

EXPORT void SetLastError(uint32_t error)
{
    errno = (int)error;
}

EXPORT void *GetCurrentProcess(void)
{
    return (void *)-1;
}

EXPORT BOOL CloseHandle(void *handle)
{
    if (handle != token || !token_open)
        return fail(ERROR_INVALID_HANDLE);

    token_open = 0;
    return 1;
}

EXPORT uint32_t GetSystemFirmwareTable(uint32_t provider, uint32_t id, void *buffer, uint32_t size)
{
    char path[4096];
    long length;

    if (provider != 0x52534D42 || id != 0) /* 'RSMB' */
        return fail(ERROR_INVALID_PARAMETER);

    if (!state_path(path, sizeof path, "RSMB") || (length = read_state(path, buffer, size)) < 0)
        return fail(ERROR_FILE_NOT_FOUND);

    if (buffer == NULL || (uint32_t)length > size)
        errno = ERROR_INSUFFICIENT_BUFFER;

    return (uint32_t)length;
}

EXPORT uint32_t GetFirmwareEnvironmentVariableW(const WCHAR *name, const WCHAR *guid, void *buffer, uint32_t size)
{
    char path[4096];
    long length;

    if (!privilege_enabled(22))
        return fail(ERROR_PRIVILEGE_NOT_HELD);

    if (!efivar_path(path, sizeof path, name, guid) || (length = read_state(path, buffer, size)) < 0)
        return fail(ERROR_ENVVAR_NOT_FOUND);

    if ((uint32_t)length > size)
        return fail(ERROR_INSUFFICIENT_BUFFER);

    return (uint32_t)length;
}

EXPORT BOOL SetFirmwareEnvironmentVariableW(const WCHAR *name, const WCHAR *guid, const void *value, uint32_t size)
{
    char path[4096];
    FILE *file;
    int written;

    if (!privilege_enabled(22))
        return fail(ERROR_PRIVILEGE_NOT_HELD);

    if (!state_path(path, sizeof path, "efivars"))
        return fail(ERROR_FILE_NOT_FOUND);
    mkdir(path, 0755);
    efivar_path(path, sizeof path, name, guid);

    /* A size of zero deletes the variable, as on Windows. */
    if (size == 0)
        return unlink(path) == 0 ? 1 : fail(ERROR_ENVVAR_NOT_FOUND);

    if ((file = fopen(path, "wb")) == NULL)
        return fail(ERROR_ACCESS_DENIED);
    written = fwrite(value, 1, size, file) == size;
    fclose(file);

    return written ? 1 : fail(ERROR_ACCESS_DENIED);
}

/* Without ES_CONTINUOUS the call only resets the idle timers and keeps the state. */
EXPORT uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = execution_state;

    if (flags & ES_CONTINUOUS)
        execution_state = flags;

    return previous;
}

EXPORT BOOL GetSystemPowerStatus(SYSTEM_POWER_STATUS *status)
{
    char path[4096];
    unsigned line, flag, percent;
    FILE *file;
    int fields = 0;

    if (state_path(path, sizeof path, "power") && (file = fopen(path, "r")) != NULL)
    {
        fields = fscanf(file, "%u %u %u", &line, &flag, &percent);
        fclose(file);
    }

    if (fields != 3)
        return fail(ERROR_FILE_NOT_FOUND);

    status->ACLineStatus = (uint8_t)line;
    status->BatteryFlag = (uint8_t)flag;
    status->BatteryLifePercent = (uint8_t)percent;
    status->SystemStatusFlag = 0;
    status->BatteryLifeTime = -1;
    status->BatteryFullLifeTime = -1;
    return 1;
}

/* advapi32 */

EXPORT BOOL OpenProcessToken(void *process, uint32_t access, void **handle)
{
    if (process != (void *)-1)
        return fail(ERROR_INVALID_HANDLE);

    token_open = 1;
    token_access = access;
    *handle = token;
    return 1;
}

EXPORT BOOL LookupPrivilegeValueW(const WCHAR *system, const WCHAR *name, uint32_t *luid)
{
    for (size_t i = 0; i < sizeof privileges / sizeof privileges[0]; i++)
    {
        const char *known = privileges[i].name;
        const WCHAR *w = name;

        while (*known != 0 && *w == (WCHAR)*known)
            known++, w++;

        if (*known == 0 && *w == 0)
        {
            luid[0] = privileges[i].luid;
            luid[1] = 0;
            return 1;
        }
    }

    return fail(ERROR_NO_SUCH_PRIVILEGE);
}

EXPORT BOOL AdjustTokenPrivileges(void *handle, BOOL disableAll, const TOKEN_PRIVILEGES *state,
                                  uint32_t length, void *previous, uint32_t *returnLength)
{
    if (handle != token || !token_open)
        return fail(ERROR_INVALID_HANDLE);

    if (!(token_access & TOKEN_ADJUST_PRIVILEGES))
        return fail(ERROR_ACCESS_DENIED);

    if (disableAll)
    {
        enabled_privileges = 0;
        return 1;
    }

    for (uint32_t i = 0; i < state->PrivilegeCount; i++)
    {
        uint32_t luid = state->Privileges[i].LowPart;

        if (luid >= 32 || state->Privileges[i].HighPart != 0)
            return fail(ERROR_NO_SUCH_PRIVILEGE);

        if (state->Privileges[i].Attributes & SE_PRIVILEGE_ENABLED)
            enabled_privileges |= 1u << luid;
        else
            enabled_privileges &= ~(1u << luid);
    }

    errno = 0;
    return 1;
}

/* user32 */

EXPORT BOOL ExitWindowsEx(uint32_t flags, uint32_t reason)
{
    char line[64];

    if (!privilege_enabled(19))
        return fail(ERROR_PRIVILEGE_NOT_HELD);

    snprintf(line, sizeof line, "ExitWindowsEx %u %u\n", flags, reason);
    record_shutdown(line);
    return 1;
}

/* ntdll */

EXPORT uint32_t NtShutdownSystem(int action)
{
    char line[64];

    snprintf(line, sizeof line, "NtShutdownSystem %d\n", action);
    record_shutdown(line);
    return 0;
}
