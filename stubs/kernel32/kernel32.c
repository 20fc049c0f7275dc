/* Stand-in for the two kernel32 calls of EasyAgentServ's Program.RunningInstance, which
 * Mono does not have. A named event is a lock file in the temp folder: CreateEvent locks it
 * for the life of the process, OpenEvent finds it while another process holds that lock. */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

static void event_path(const uint16_t *name, char *path, size_t size)
{
    const char *tmp = getenv("TMPDIR");
    int n = snprintf(path, size, "%s/", tmp && *tmp ? tmp : "/tmp");
    for (; name && *name && n < (int)size - 6; name++)
        path[n++] = (*name < 128 && *name != '/') ? (char)*name : '_';
    snprintf(path + n, size - n, ".event");
}

void *CreateEvent(void *attributes, int manual, int initial, const uint16_t *name)
{
    char path[512];
    event_path(name, path, sizeof path);
    int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666); /* not inherited, as on Windows */
    if (fd < 0) return 0;
    flock(fd, LOCK_EX | LOCK_NB); /* kept open: the lock ends with the process */
    return (void *)(intptr_t)(fd + 1);
}

void *OpenEvent(uint32_t access, int inherit, const uint16_t *name)
{
    char path[512];
    event_path(name, path, sizeof path);
    int fd = open(path, O_RDWR);
    if (fd < 0) return 0;
    if (flock(fd, LOCK_EX | LOCK_NB) == 0) {
        flock(fd, LOCK_UN);
        close(fd);
        return 0;
    }
    return (void *)(intptr_t)(fd + 1);
}
