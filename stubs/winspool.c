/* Stand-in for Windows' winspool.drv: EnumPortsA at level 2 lists the ports named in the file
 * "ports" of the machine folder ($STUBS_MACHINE), one port name a line. The PORT_INFO_2 records
 * come first in the caller's buffer, then the strings they point to. A "ports" that can't be
 * read (a folder, say) stands for a spooler that doesn't answer: the call fails. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define PORT_TYPE_WRITE 1
#define RPC_S_SERVER_UNAVAILABLE 1722

typedef struct {
    char *pPortName;
    char *pMonitorName;
    char *pDescription;
    int fPortType;
    int Reserved;
} PORT_INFO_2;

int EnumPortsA(const char *pName, int Level, unsigned char *pPorts, int cbBuf, int *pcbNeeded, int *pcReturned)
{
    char names[256][256];
    int count = 0, needed = 0, i;
    char path[4096];
    const char *machine = getenv("STUBS_MACHINE");
    FILE *file;

    snprintf(path, sizeof path, "%s/ports", machine ? machine : ".");
    file = fopen(path, "r");
    while (file && count < 256 && fgets(names[count], sizeof names[count], file)) {
        names[count][strcspn(names[count], "\r\n")] = '\0';
        if (names[count][0] != '\0')
            needed += sizeof(PORT_INFO_2) + strlen(names[count++]) + 1;
    }
    if (file && ferror(file)) {
        fclose(file);
        errno = RPC_S_SERVER_UNAVAILABLE;
        return 0;
    }
    if (file)
        fclose(file);

    *pcbNeeded = needed;
    *pcReturned = 0;
    if (cbBuf < needed) {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }

    PORT_INFO_2 *records = (PORT_INFO_2 *)pPorts;
    char *strings = (char *)(records + count);
    for (i = 0; i < count; i++) {
        records[i].pPortName = strcpy(strings, names[i]);
        records[i].pMonitorName = NULL;
        records[i].pDescription = NULL;
        records[i].fPortType = PORT_TYPE_WRITE;
        records[i].Reserved = 0;
        strings += strlen(names[i]) + 1;
    }
    *pcReturned = count;
    return 1;
}
