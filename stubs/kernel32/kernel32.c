/* Stand-in for the two INI calls of Windows' kernel32 (GetPrivateProfileString and
 * WritePrivateProfileString), built as libkernel32.so, which Mono loads for
 * [DllImport("kernel32")]. Sections and keys match without regard to case; paths take '\' as the
 * separator, as on Windows. Both return long, as the C# declarations do. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *read_all(const char *path)
{
    char *p = unix_path(path), *data = NULL;
    FILE *f = fopen(p, "rb");
    long n;
    free(p);
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    data = malloc(n + 1);
    n = (long)fread(data, 1, n, f);
    data[n] = 0;
    fclose(f);
    return data;
}

/* Trims the span [*s, *e) of blanks. */
static void trim(const char **s, const char **e)
{
    while (*s < *e && isspace((unsigned char)**s)) (*s)++;
    while (*e > *s && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *s, const char *e, const char *name)
{
    return (size_t)(e - s) == strlen(name) && strncasecmp(s, name, e - s) == 0;
}

/* Finds the section and key in data. Sets *line to the key's line (or NULL), *value to its
 * value's span, and *end_of_section to where a new key of that section goes (NULL: no section). */
static void find(const char *data, const char *section, const char *key, const char **line,
                 const char **value, const char **value_end, const char **end_of_section)
{
    const char *p = data;
    int in = 0;
    *line = *end_of_section = NULL;
    while (p && *p) {
        const char *nl = strchr(p, '\n'), *e = nl ? nl : p + strlen(p), *s = p, *eq;
        const char *next = nl ? nl + 1 : e;
        trim(&s, &e);
        if (s < e && *s == '[') {
            const char *ns = s + 1, *ne = memchr(s, ']', e - s);
            if (in) return;
            if (ne) { trim(&ns, &ne); in = same(ns, ne, section); }
            if (in) *end_of_section = next;
        } else if (in && s < e && *s != ';' && (eq = memchr(s, '=', e - s))) {
            const char *ks = s, *ke = eq, *vs = eq + 1, *ve = e;
            trim(&ks, &ke);
            trim(&vs, &ve);
            if (same(ks, ke, key)) {
                *line = p; *value = vs; *value_end = ve; *end_of_section = next;
                return;
            }
            *end_of_section = next;
        }
        p = next;
    }
}

long GetPrivateProfileString(const char *section, const char *key, const char *def,
                             char *ret, int size, const char *file)
{
    char *data = read_all(file);
    const char *line = NULL, *v = def ? def : "", *ve = v + strlen(v), *eos;
    long n;
    if (size <= 0) { free(data); return 0; }
    if (data && section && key)
        find(data, section, key, &line, &v, &ve, &eos);
    if (!line) { v = def ? def : ""; ve = v + strlen(v); }
    n = ve - v;
    if (n > size - 1) n = size - 1;
    memcpy(ret, v, n);
    ret[n] = 0;
    free(data);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *data = read_all(file), *path;
    const char *line, *v, *ve, *eos;
    FILE *f;
    if (!section || !key || !value) { free(data); return 0; }
    if (!data) data = calloc(1, 1);
    find(data, section, key, &line, &v, &ve, &eos);
    path = unix_path(file);
    f = fopen(path, "wb");
    free(path);
    if (!f) { free(data); return 0; }
    if (line) {
        const char *nl = strchr(line, '\n'), *e = nl ? nl : line + strlen(line);
        if (e > line && e[-1] == '\r') e--;
        fwrite(data, 1, line - data, f);
        fprintf(f, "%s=%s", key, value);
        fputs(e, f);
    } else if (eos) {
        fwrite(data, 1, eos - data, f);
        if (eos > data && eos[-1] != '\n') fputs("\r\n", f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(eos, f);
    } else {
        size_t n = strlen(data);
        fputs(data, f);
        if (n && data[n - 1] != '\n') fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    }
    fclose(f);
    free(data);
    return 1;
}
