/*
 * Stand-in for Windows' kernel32.dll: the functions that PrilaTo.SelvaVel.Razor's LongPathHelper
 * imports, mapped to POSIX. Paths arrive as UTF-16 "\\?\" long paths with backslashes: the prefix
 * is stripped and backslashes become slashes. Errors set errno to the Win32 code the callers read
 * (2 not found, 5 access denied, 183 already exists). A symbolic link is listed as Windows lists a
 * link or junction: its own entry, marked as a reparse point (0x400), and RemoveDirectoryW on a
 * link to a folder removes the link.
 */
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint16_t wchar16;
#define INVALID_HANDLE ((intptr_t)-1)
#define MAX_NAME 260

typedef struct {
    uint32_t attributes;
    uint32_t times[6];
    uint32_t size_high, size_low, reserved0, reserved1;
    wchar16 name[MAX_NAME];
    wchar16 alternate_name[14];
} find_data;

typedef struct {
    DIR *dir;
    char path[4096];
} find_handle;

static int win32_error(void)
{
    switch (errno) {
    case ENOENT: case ENOTDIR: return 2;
    case EACCES: case EPERM: return 5;
    case EEXIST: return 183;
    default: return errno;
    }
}

static int fail(void)
{
    errno = win32_error();
    return 0;
}

/* UTF-16 long path to a UTF-8 POSIX path. */
static void to_posix(const wchar16 *in, char *out, size_t size)
{
    size_t o = 0;
    if (in[0] == '\\' && in[1] == '\\' && in[2] == '?' && in[3] == '\\') {
        in += 4;
        if (in[0] == 'U' && in[1] == 'N' && in[2] == 'C' && in[3] == '\\') {
            in += 3;
            out[o++] = '/';
        }
    }
    for (; *in && o + 4 < size; in++) {
        uint32_t c = *in;
        if (c >= 0xD800 && c <= 0xDBFF && in[1] >= 0xDC00 && in[1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (in[1] - 0xDC00);
            in++;
        }
        if (c == '\\') c = '/';
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

static void to_utf16(const char *in, wchar16 *out, size_t size)
{
    size_t o = 0;
    const unsigned char *s = (const unsigned char *)in;
    while (*s && o + 2 < size) {
        uint32_t c;
        if (*s < 0x80) c = *s++;
        else if ((*s & 0xE0) == 0xC0) { c = ((s[0] & 0x1F) << 6) | (s[1] & 0x3F); s += 2; }
        else if ((*s & 0xF0) == 0xE0) { c = ((s[0] & 0x0F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F); s += 3; }
        else { c = ((s[0] & 0x07) << 18) | ((s[1] & 0x3F) << 12) | ((s[2] & 0x3F) << 6) | (s[3] & 0x3F); s += 4; }
        if (c >= 0x10000) { c -= 0x10000; out[o++] = 0xD800 + (c >> 10); out[o++] = 0xDC00 + (c & 0x3FF); }
        else out[o++] = (wchar16)c;
    }
    out[o] = 0;
}

int CreateDirectoryW(const wchar16 *path, void *security)
{
    char p[4096];
    to_posix(path, p, sizeof p);
    return mkdir(p, 0777) == 0 ? 1 : fail();
}

int CopyFileW(const wchar16 *source, const wchar16 *target, int fail_if_exists)
{
    char s[4096], t[4096], buffer[65536];
    ssize_t n;
    to_posix(source, s, sizeof s);
    to_posix(target, t, sizeof t);
    int in = open(s, O_RDONLY);
    if (in < 0) return fail();
    int out = open(t, O_WRONLY | O_CREAT | O_TRUNC | (fail_if_exists ? O_EXCL : 0), 0666);
    if (out < 0) { int e = errno; close(in); errno = e; return fail(); }
    while ((n = read(in, buffer, sizeof buffer)) > 0) {
        if (write(out, buffer, (size_t)n) != n) { n = -1; break; }
    }
    int e = errno;
    close(in);
    close(out);
    errno = e;
    return n < 0 ? fail() : 1;
}

int DeleteFileW(const wchar16 *path)
{
    char p[4096];
    to_posix(path, p, sizeof p);
    return unlink(p) == 0 ? 1 : fail();
}

int RemoveDirectoryW(const wchar16 *path)
{
    char p[4096];
    struct stat st;
    to_posix(path, p, sizeof p);
    if (lstat(p, &st) == 0 && S_ISLNK(st.st_mode)) return unlink(p) == 0 ? 1 : fail();
    return rmdir(p) == 0 ? 1 : fail();
}

uint32_t GetFileAttributesW(const wchar16 *path)
{
    char p[4096];
    struct stat st;
    to_posix(path, p, sizeof p);
    if (stat(p, &st) != 0) return 0xFFFFFFFFu;
    return S_ISDIR(st.st_mode) ? 0x10u : 0x80u;
}

static int next_entry(find_handle *h, find_data *data)
{
    struct dirent *entry;
    struct stat st;
    char full[8192];
    errno = 0;
    if ((entry = readdir(h->dir)) == NULL) { errno = 18; return 0; } /* ERROR_NO_MORE_FILES */
    memset(data, 0, sizeof *data);
    snprintf(full, sizeof full, "%s/%s", h->path, entry->d_name);
    if (stat(full, &st) == 0) {
        data->attributes = S_ISDIR(st.st_mode) ? 0x10u : 0x80u;
        data->size_high = (uint32_t)((uint64_t)st.st_size >> 32);
        data->size_low = (uint32_t)st.st_size;
    }
    if (lstat(full, &st) == 0 && S_ISLNK(st.st_mode)) data->attributes |= 0x400u;
    to_utf16(entry->d_name, data->name, MAX_NAME);
    return 1;
}

/* The pattern is "<folder>\*": every entry of the folder. */
intptr_t FindFirstFile(const wchar16 *pattern, find_data *data)
{
    find_handle *h = calloc(1, sizeof *h);
    to_posix(pattern, h->path, sizeof h->path);
    char *star = strrchr(h->path, '/');
    if (star) *star = 0;
    if ((h->dir = opendir(h->path[0] ? h->path : "/")) == NULL || !next_entry(h, data)) {
        int e = win32_error();
        if (h->dir) closedir(h->dir);
        free(h);
        errno = e;
        return INVALID_HANDLE;
    }
    return (intptr_t)h;
}

int FindNextFile(intptr_t handle, find_data *data)
{
    return next_entry((find_handle *)handle, data);
}

int FindClose(intptr_t handle)
{
    find_handle *h = (find_handle *)handle;
    closedir(h->dir);
    free(h);
    return 1;
}

intptr_t CreateFile(const wchar16 *path, uint32_t access, uint32_t share, void *security,
                    uint32_t disposition, uint32_t flags, void *template_file)
{
    char p[4096];
    to_posix(path, p, sizeof p);
    int fd = open(p, O_RDONLY);
    if (fd < 0) { fail(); return INVALID_HANDLE; }
    return fd;
}

int ReadFile(intptr_t handle, void *buffer, uint32_t count, uint32_t *read_count, void *overlapped)
{
    uint32_t total = 0;
    while (total < count) {
        ssize_t n = read((int)handle, (char *)buffer + total, count - total);
        if (n < 0) return fail();
        if (n == 0) break;
        total += (uint32_t)n;
    }
    *read_count = total;
    return 1;
}

int GetFileSizeEx(intptr_t handle, int64_t *size)
{
    struct stat st;
    if (fstat((int)handle, &st) != 0) return fail();
    *size = st.st_size;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0 ? 1 : fail();
}
