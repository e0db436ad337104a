/* Stand-in for the parameter library that clDllPoxy is written for (libfixparam.so): it serves
   fixed parameters from the text file named by FIXPARAM_FILE, one a line. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Copies line index (or nothing when buf is NULL) and returns the number of lines read. */
static int ReadLine(int index, char *buf)
{
    char line[4096];
    int n = 0;
    const char *name = getenv("FIXPARAM_FILE");
    FILE *f = name ? fopen(name, "r") : NULL;
    if (!f) return 0;
    while (fgets(line, sizeof line, f)) {
        if (buf && n == index) {
            line[strcspn(line, "\r\n")] = 0;
            strcpy(buf, line);
        }
        n++;
    }
    fclose(f);
    return n;
}

int _GetFixParamCount(void) { return ReadLine(-1, NULL); }

int _GetFixParam(int index, char *buf)
{
    return index >= 0 && index < ReadLine(index, buf);
}
