/* Stand-in for the two Windows Kernel32 INI functions the mod calls (GetPrivateProfileString,
 * WritePrivateProfileString), built as libKernel32.so for Mono. Plain C99, no dependencies.
 * Strings arrive as UTF-8 char*; '\' in file names is turned into '/'. Section and key names
 * match case-insensitively (ASCII), keys and values are trimmed, and one pair of matching
 * surrounding quotes is stripped from a value on read. The size is taken as bytes (truncation keeps
 * whole UTF-8 characters); the read returns the number of UTF-16 chars copied, as Windows does.
 * Only the first section of a given name is used. Writes keep the other lines of the file and its
 * line ending (CRLF for a new file). */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    long sec, secEnd;  /* section header line start and end of the section, or -1 */
    long ins;          /* where a new key of the section goes (after its last non-blank line) */
    long key, keyEnd;  /* key line start and the start of the next line, or -1 */
    const char *kn, *val; int kl; long vlen; /* trimmed key name and value of the key line */
} Loc;

static int ws(char c) { return c == ' ' || c == '\t' || c == '\r'; }

static void trim(const char **s, const char **e)
{
    while (*s < *e && ws(**s)) (*s)++;
    while (*e > *s && ws((*e)[-1])) (*e)--;
}

/* Case-insensitive compare of [s,e) with z, both trimmed. */
static int eq(const char *s, const char *e, const char *z)
{
    const char *ze = z + strlen(z);
    trim(&s, &e); trim(&z, &ze);
    if (e - s != ze - z) return 0;
    for (; s < e; s++, z++)
        if (tolower((unsigned char)*s) != tolower((unsigned char)*z)) return 0;
    return 1;
}

/* fopen with '\' turned into '/'. */
static FILE *openf(const char *file, const char *mode)
{
    char *path = malloc(strlen(file) + 1), *p;
    FILE *f;
    if (!path) return NULL;
    strcpy(path, file);
    for (p = path; *p; p++) if (*p == '\\') *p = '/';
    f = fopen(path, mode);
    free(path);
    return f;
}

static char *load(const char *file, long *n)
{
    char *buf = NULL;
    FILE *f = openf(file, "rb");
    *n = 0;
    if (f && fseek(f, 0, SEEK_END) == 0 && (*n = ftell(f)) >= 0 && (buf = malloc(*n + 1))) {
        rewind(f);
        *n = (long)fread(buf, 1, *n, f);
        buf[*n] = 0;
    } else *n = 0;
    if (f) fclose(f);
    return buf;
}

static void find(const char *b, long n, const char *sec, const char *key, Loc *L)
{
    long i = 0;
    int in = 0;
    L->sec = L->secEnd = L->ins = L->key = L->keyEnd = -1; L->val = NULL; L->vlen = 0;
    while (i < n) {
        const char *s = b + i, *nl = memchr(s, '\n', n - i), *e = nl ? nl : b + n, *eqs;
        long next = nl ? (long)(nl - b) + 1 : n;
        trim(&s, &e);
        if (s < e && *s == '[') {
            const char *c = memchr(s, ']', e - s);
            if (in) { L->secEnd = i; return; }
            if (L->sec < 0 && eq(s + 1, c ? c : e, sec)) { in = 1; L->sec = i; L->ins = next; }
        } else if (in) {
            if (s < e) L->ins = next;
            eqs = memchr(s, '=', e - s);
            if (key && L->key < 0 && eqs && *s != ';' && eq(s, eqs, key)) {
                const char *v = eqs + 1, *ke = eqs;
                L->key = i; L->keyEnd = next;
                trim(&s, &ke); L->kn = s; L->kl = (int)(ke - s);
                trim(&v, &e);
                if (e - v >= 2 && (*v == '"' || *v == '\'') && e[-1] == *v) { v++; e--; }
                L->val = v; L->vlen = (long)(e - v);
            }
        }
        i = next;
    }
    if (in) L->secEnd = n;
}

int GetPrivateProfileString(char *section, char *key, char *def, char *out, int size, char *fileName)
{
    long n, len, i;
    int chars = 0;
    char *b;
    const char *v;
    Loc L;
    if (!out || size <= 0) return 0;
    b = fileName ? load(fileName, &n) : NULL;
    if (b && section && key) find(b, n, section, key, &L); else L.val = NULL;
    if (L.val) { v = L.val; len = L.vlen; }
    else { v = def ? def : ""; len = (long)strlen(v); while (len > 0 && v[len - 1] == ' ') len--; }
    if (len > size - 1) /* size counts bytes here; cut at a UTF-8 character boundary */
        for (len = size - 1; len > 0 && ((unsigned char)v[len] & 0xC0) == 0x80; len--) ;
    memcpy(out, v, len);
    out[len] = 0;
    for (i = 0; i < len; i++) /* return UTF-16 chars, as Windows counts them */
        if (((unsigned char)out[i] & 0xC0) != 0x80) chars += (unsigned char)out[i] >= 0xF0 ? 2 : 1;
    free(b);
    return chars;
}

int WritePrivateProfileString(char *section, char *key, char *value, char *fileName)
{
    long n, a, z, tn = 0;
    char *b, *t;
    const char *eol;
    int ok = 1;
    FILE *f;
    Loc L;
    if (!section || !fileName) return 0;
    b = load(fileName, &n);
    find(b ? b : "", n, section, key, &L);
    eol = (n == 0 || (b && strstr(b, "\r\n"))) ? "\r\n" : "\n";
    t = malloc(strlen(section) + (key ? strlen(key) : 0) + (value ? strlen(value) : 0) + 16);
    if (!t) { free(b); return 0; }
    t[0] = 0;
    if (!key) {                              /* delete the section */
        if (L.sec < 0) goto done;
        a = L.sec; z = L.secEnd;
    } else if (L.key >= 0) {                 /* replace or delete the key line */
        a = L.key; z = L.keyEnd;
        if (value) sprintf(t, "%.*s=%s%s", L.kl, L.kn, value, eol); /* keeps the file's key */
    } else if (!value) goto done;            /* deleting a missing key: nothing to do */
    else if (L.sec >= 0) {                   /* new key at the end of its section */
        a = z = L.ins;
        sprintf(t, "%s%s=%s%s", a > 0 && b[a - 1] != '\n' ? eol : "", key, value, eol);
    } else {                                 /* new section at the end of the file */
        a = z = n;
        sprintf(t, "%s[%s]%s%s=%s%s", n > 0 && b[n - 1] != '\n' ? eol : "", section, eol, key, value, eol);
    }
    tn = (long)strlen(t);
    f = openf(fileName, "wb");
    if (!f) { ok = 0; goto done; }
    if (a > 0 && fwrite(b, 1, a, f) != (size_t)a) ok = 0;
    if (tn > 0 && fwrite(t, 1, tn, f) != (size_t)tn) ok = 0;
    if (n > z && fwrite(b + z, 1, n - z, f) != (size_t)(n - z)) ok = 0;
    if (fclose(f) != 0) ok = 0;
done:
    free(t);
    free(b);
    return ok;
}
