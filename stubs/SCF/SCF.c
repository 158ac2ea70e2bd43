/*
 * STAND-IN for RedBud's native printer framework (<prefix>SCF.dll), which cannot be had.
 * It offers the three exports RedBudUIEntry calls, with UTF-16 strings (the delegates marshal LPWStr):
 *   RedBudFWInitialize(callback, commandLine, prefix) keeps the callback and, from a thread of its own,
 *     reports the content of every file named on the command line (then every answer below);
 *   RedBudFWTakeAction(info) appends the action text to SCF-actions.log in the temp folder, answers
 *     RBSHOWABOUT with an AboutInformation and RBSHOWSETTINGS with a SettingsInfo document for the printer
 *     named in the action's DeviceInformation, and keeps the values sent with RBSENDSETTINGS and
 *     RBSENDLANGSETTINGS for the next SettingsInfo;
 *   RedBudFWUninitialize() stops the thread.
 * Build: gcc -shared -fPIC -pthread -o SCF.dll SCF.c (Linux), gcc -shared -o SCF.dll SCF.c (Windows, MinGW-w64).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

#ifdef _WIN32
#ifndef _WIN32_WINNT
#define _WIN32_WINNT 0x0600 /* SRW locks, condition variables */
#endif
#include <windows.h>
#define SCF_EXPORT __declspec(dllexport)
#define SCF_CALL __stdcall
typedef HANDLE scf_thread;
static SRWLOCK m_lock = SRWLOCK_INIT;
static CONDITION_VARIABLE m_wake = CONDITION_VARIABLE_INIT;
#else
#include <pthread.h>
#define SCF_EXPORT __attribute__((visibility("default")))
#define SCF_CALL
typedef pthread_t scf_thread;
static pthread_mutex_t m_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t m_wake = PTHREAD_COND_INITIALIZER;
#endif

typedef uint16_t wch; /* one UTF-16 code unit */
typedef void (SCF_CALL *CallBack)(const wch *xml);

typedef struct Report { struct Report *next; char *xml; } Report;

static CallBack m_callback;
static Report *m_first, *m_last;
static int m_stop, m_running;
static scf_thread m_thread;
static char m_settings[1024] = "<Warning>10</Warning><CompleteJob>0</CompleteJob><Supply>10</Supply>"
                               "<ShowMaximized>1</ShowMaximized><AutoClose>10</AutoClose>";
static char m_prefLanguage[256] = "<PrefLanguage id=\"1033\">English</PrefLanguage>";

#ifdef _WIN32
static void Lock(void) { AcquireSRWLockExclusive(&m_lock); }
static void Unlock(void) { ReleaseSRWLockExclusive(&m_lock); }
#else
static void Lock(void) { pthread_mutex_lock(&m_lock); }
static void Unlock(void) { pthread_mutex_unlock(&m_lock); }
#endif

/* UTF-16 -> UTF-8, malloc'ed */
static char *ToUtf8(const wch *s)
{
    size_t n = 0, o = 0;
    while (s && s[n]) n++;
    char *r = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) r[o++] = (char)c;
        else if (c < 0x800) { r[o++] = (char)(0xC0 | c >> 6); r[o++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { r[o++] = (char)(0xE0 | c >> 12); r[o++] = (char)(0x80 | (c >> 6 & 0x3F)); r[o++] = (char)(0x80 | (c & 0x3F)); }
        else { r[o++] = (char)(0xF0 | c >> 18); r[o++] = (char)(0x80 | (c >> 12 & 0x3F)); r[o++] = (char)(0x80 | (c >> 6 & 0x3F)); r[o++] = (char)(0x80 | (c & 0x3F)); }
    }
    r[o] = 0;
    return r;
}

/* UTF-8 -> UTF-16, malloc'ed */
static wch *ToUtf16(const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    wch *r = malloc((strlen(s) + 1) * sizeof(wch));
    size_t o = 0;
    while (*p) {
        uint32_t c = *p++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        while (more-- && (*p & 0xC0) == 0x80) c = c << 6 | (*p++ & 0x3F);
        if (c >= 0x10000) { c -= 0x10000; r[o++] = (wch)(0xD800 + (c >> 10)); r[o++] = (wch)(0xDC00 + (c & 0x3FF)); }
        else r[o++] = (wch)c;
    }
    r[o] = 0;
    return r;
}

static FILE *OpenPath(const char *name, const char *mode)
{
#ifdef _WIN32
    wch *wname = ToUtf16(name), wmode[3] = { (wch)mode[0], (wch)mode[1], 0 };
    FILE *f = _wfopen((const wchar_t *)wname, (const wchar_t *)wmode);
    free(wname);
    return f;
#else
    return fopen(name, mode);
#endif
}

/* queues a document for the reporting thread */
static void Queue(char *xml)
{
    Report *r = malloc(sizeof(Report));
    r->next = NULL;
    r->xml = xml;
    Lock();
    if (m_last) m_last->next = r; else m_first = r;
    m_last = r;
#ifdef _WIN32
    WakeConditionVariable(&m_wake);
#else
    pthread_cond_signal(&m_wake);
#endif
    Unlock();
}

#ifdef _WIN32
static DWORD WINAPI ReportThread(LPVOID unused)
#else
static void *ReportThread(void *unused)
#endif
{
    (void)unused;
    for (;;) {
        Lock();
        while (!m_first && !m_stop) {
#ifdef _WIN32
            SleepConditionVariableSRW(&m_wake, &m_lock, INFINITE, 0);
#else
            pthread_cond_wait(&m_wake, &m_lock);
#endif
        }
        Report *r = m_stop ? NULL : m_first;
        if (r) { m_first = r->next; if (!m_first) m_last = NULL; }
        Unlock();
        if (!r) break;
        wch *xml = ToUtf16(r->xml);
        m_callback(xml);
        free(xml);
        free(r->xml);
        free(r);
    }
    return 0;
}

/* reads a whole file; NULL if it cannot be read */
static char *ReadPath(const char *name)
{
    FILE *f = OpenPath(name, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *r = n >= 0 ? malloc((size_t)n + 1) : NULL;
    if (r) r[fread(r, 1, (size_t)n, f)] = 0;
    fclose(f);
    if (r && (unsigned char)r[0] == 0xEF && (unsigned char)r[1] == 0xBB && (unsigned char)r[2] == 0xBF)
        memmove(r, r + 3, strlen(r + 3) + 1); /* UTF-8 byte order mark */
    return r;
}

/* copies the text of the first <tag>...</tag> after text into out */
static void Element(const char *text, const char *tag, char *out, size_t size)
{
    char open[64], close[64];
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    const char *b = strstr(text, open), *e = b ? strstr(b, close) : NULL;
    size_t n = e ? (size_t)(e - b - strlen(open)) : 0;
    if (n >= size) n = size - 1;
    if (n) memcpy(out, b + strlen(open), n);
    out[n] = 0;
}

static void TempLogPath(char *path, size_t size)
{
#ifdef _WIN32
    wch wtemp[MAX_PATH + 1];
    GetTempPathW(MAX_PATH + 1, (wchar_t *)wtemp);
    char *temp = ToUtf8(wtemp);
    snprintf(path, size, "%sSCF-actions.log", temp);
    free(temp);
#else
    const char *temp = getenv("TMPDIR");
    if (!temp || !*temp) temp = "/tmp/";
    snprintf(path, size, "%s%sSCF-actions.log", temp, temp[strlen(temp) - 1] == '/' ? "" : "/");
#endif
}

SCF_EXPORT uint32_t SCF_CALL RedBudFWInitialize(CallBack fn, const wch *cfg, const wch *prefix)
{
    (void)prefix;
    if (m_running || !fn) return 1;
    m_callback = fn;
    m_stop = 0;
    /* the command line: file names separated by blanks (or '|'), a name with blanks in double quotes */
    char *line = ToUtf8(cfg), *p = line;
    while (*p) {
        while (*p == ' ' || *p == '|') p++;
        if (!*p) break;
        char *name = p, end = ' ';
        if (*p == '"') { name = ++p; end = '"'; }
        while (*p && *p != end && (end == '"' || *p != '|')) p++;
        if (*p) *p++ = 0;
        char *xml = ReadPath(name);
        if (xml) Queue(xml);
    }
    free(line);
#ifdef _WIN32
    m_thread = CreateThread(NULL, 0, ReportThread, NULL, 0, NULL);
    m_running = m_thread != NULL;
#else
    m_running = pthread_create(&m_thread, NULL, ReportThread, NULL) == 0;
#endif
    return m_running ? 0 : 1;
}

SCF_EXPORT void SCF_CALL RedBudFWTakeAction(const wch *info)
{
    char *action = ToUtf8(info), path[1024];
    TempLogPath(path, sizeof path);
    Lock();
    FILE *log = OpenPath(path, "ab");
    if (log) { fprintf(log, "%s\n", action); fclose(log); }
    if (strstr(action, "RBSENDSETTINGS")) Element(action, "Settings", m_settings, sizeof m_settings);
    if (strstr(action, "RBSENDSETTINGS") || strstr(action, "RBSENDLANGSETTINGS")) {
        const char *b = strstr(action, "<PrefLanguage"), *e = b ? strstr(b, "</PrefLanguage>") : NULL;
        if (e && !strstr(b, "id=\"-1\"") && (size_t)(e - b) + 16 < sizeof m_prefLanguage)
            snprintf(m_prefLanguage, sizeof m_prefLanguage, "%.*s", (int)(e - b) + 15, b);
    }
    Unlock();

    int about = strstr(action, "RBSHOWABOUT") != NULL, settings = strstr(action, "RBSHOWSETTINGS") != NULL;
    if ((about || settings) && m_running) {
        char id[256], name[256], model[256], hw[256], parent[16], printer[2048], answer[8192];
        Element(action, "uniqueId", id, sizeof id);
        Element(action, "PRINTOBJECTNAME", name, sizeof name);
        Element(action, "ModelName", model, sizeof model);
        Element(action, "HardwareName", hw, sizeof hw);
        Element(action, "ParentTypeID", parent, sizeof parent);
        snprintf(printer, sizeof printer,
                 "<PrinterInfo><uniqueId>%s</uniqueId><PRINTOBJECTNAME>%s</PRINTOBJECTNAME><HardwareName>%s</HardwareName>"
                 "<ModelName>%s</ModelName><Manufacturer>SCF</Manufacturer></PrinterInfo>"
                 "<WindowSettings><DisplayName>%s</DisplayName><ISOLanguage>en</ISOLanguage>"
                 "<DialogDisplayPosition>Center</DialogDisplayPosition><ParentTypeID>%s</ParentTypeID></WindowSettings>",
                 id, name, hw, model, name, parent);
        Lock();
        if (about)
            snprintf(answer, sizeof answer,
                     "<AboutInformation>%s<AboutDetails><AbtDlgTitle>About %s</AbtDlgTitle><AbtAppName>SCF stand-in</AbtAppName>"
                     "<Version>Version 1.0.0.0</Version><Copyright>Stand-in framework for %s</Copyright></AboutDetails></AboutInformation>",
                     printer, name, name);
        else
            snprintf(answer, sizeof answer,
                     "<SettingsInfo>%s<AllSettings><Settings printer=\"%s\">%s</Settings><DeviceSettings><LanguageSetting>%s"
                     "<LanguageIds><Language id=\"1033\">English</Language><Language id=\"1036\">Fran\xC3\xA7" "ais</Language>"
                     "<Language id=\"1031\">Deutsch</Language></LanguageIds></LanguageSetting></DeviceSettings></AllSettings></SettingsInfo>",
                     printer, name, m_settings, m_prefLanguage);
        Unlock();
        Queue(strcpy(malloc(strlen(answer) + 1), answer));
    }
    free(action);
}

SCF_EXPORT uint32_t SCF_CALL RedBudFWUninitialize(void)
{
    if (!m_running) return 1;
    Lock();
    m_stop = 1;
#ifdef _WIN32
    WakeConditionVariable(&m_wake);
    Unlock();
    WaitForSingleObject(m_thread, INFINITE);
    CloseHandle(m_thread);
#else
    pthread_cond_signal(&m_wake);
    Unlock();
    pthread_join(m_thread, NULL);
#endif
    m_running = 0;
    while (m_first) { Report *r = m_first; m_first = r->next; free(r->xml); free(r); }
    m_last = NULL;
    return 0;
}
