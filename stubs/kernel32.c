/* Stand-in for the Windows API: kernel32's private-profile (INI file) functions, which Mono
   reaches through the dllmap in ButtonSettings.dll.config. Only the two that ButtonSettings calls
   are here. Mono passes the strings as UTF-8 char* and takes the BOOL result as a 4-byte int. */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t')
        s++;
    end = s + strlen(s);
    while (end > s && strchr(" \t\r\n", end[-1]))
        end--;
    *end = '\0';
    return s;
}

/* Parses a copy of one line in place. Returns 1 for a section header, setting *in to whether it
   names app; 2 for key's line inside app's section, setting *value; else 0. Names ignore case. */
static int parse(char *line, const char *app, const char *key, int *in, char **value)
{
    char *s = trim(line), *end;
    if (*s == '[' && (end = strchr(s, ']')) != NULL) {
        *end = '\0';
        *in = strcasecmp(trim(s + 1), app) == 0;
        return 1;
    }
    if (!*in || (end = strchr(s, '=')) == NULL)
        return 0;
    *end = '\0';
    if (strcasecmp(trim(s), key) != 0)
        return 0;
    *value = trim(end + 1);
    return 2;
}

unsigned int GetPrivateProfileString(const char *app, const char *key, const char *def,
                                     char *buf, unsigned int size, const char *file)
{
    char *line = NULL, *value = NULL;
    const char *result = def ? def : "";
    size_t cap = 0, len;
    int in = 0;
    FILE *f = fopen(file, "r");

    while (f && getline(&line, &cap, f) != -1) {
        if (parse(line, app, key, &in, &value) == 2) {
            len = strlen(value);
            if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
                value[len - 1] = '\0';
                value++;
            }
            result = value;
            break;
        }
    }
    if (f)
        fclose(f);
    len = 0;
    if (size > 0) {
        len = strlen(result);
        if (len > size - 1)
            len = size - 1;
        memcpy(buf, result, len);
        buf[len] = '\0';
    }
    free(line);
    return (unsigned int)len;
}

int WritePrivateProfileString(const char *app, const char *key, const char *string, const char *file)
{
    char *line = NULL, *copy, *value, *text = NULL;
    size_t cap = 0, size = 0;
    ssize_t n;
    int in = 0, was, kind, done = 0;
    FILE *f = fopen(file, "r"), *out = open_memstream(&text, &size);

    while (f && (n = getline(&line, &cap, f)) != -1) {
        copy = strdup(line);
        was = in;
        kind = parse(copy, app, key, &in, &value);
        free(copy);
        /* The key's own line is replaced; a new key goes at the end of its section. */
        if (!done && (kind == 2 || (kind == 1 && was))) {
            fprintf(out, "%s=%s\n", key, string);
            done = 1;
            if (kind == 2)
                continue;
        }
        fputs(line, out);
        if (line[n - 1] != '\n')
            fputc('\n', out);
    }
    if (f)
        fclose(f);
    if (!done) {
        if (!in)
            fprintf(out, "[%s]\n", app);
        fprintf(out, "%s=%s\n", key, string);
    }
    fclose(out);
    f = fopen(file, "w");
    if (f) {
        fwrite(text, 1, size, f);
        fclose(f);
    }
    free(text);
    free(line);
    return f != NULL;
}
