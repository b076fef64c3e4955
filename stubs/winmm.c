/* Stand-in for winmm.dll: timeGetTime, the milliseconds of a monotonic clock. */
#include <time.h>

unsigned int timeGetTime(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (unsigned int)(t.tv_sec * 1000u + t.tv_nsec / 1000000);
}
