/* Stand-in for the native touch overlay device library. It reports the touch points that the
 * runner feeds with SetTouchPoints, as the device would report the fingers on it.
 * A point is four ints, as tTouchData in TouchData.cs:
 *   x, y  screen pixels times 100 (origin top left, y grows downwards),
 *   id    the finger's id (the same id while the finger stays down),
 *   time  milliseconds. */
#include <string.h>

#define MAX_POINTS 16

typedef struct { int x, y, id, time; } tTouchData;

static tTouchData points[MAX_POINTS];
static int pointCount = 0;

/* The app name comes as UTF-16; there is nothing to open. */
int Initialise(const unsigned short *name)
{
	(void)name;
	return 1;
}

int GetTouchPointCount(void)
{
	return pointCount;
}

void GetTouchPoint(int i, tTouchData *n)
{
	if (n != NULL && i >= 0 && i < pointCount)
		*n = points[i];
}

/* Replaces the fingers down with count points of four ints each (x, y, id, time); a finger
 * missing from the new set has lifted. */
void SetTouchPoints(int count, const int *xyIdTime)
{
	if (count < 0 || xyIdTime == NULL) count = 0;
	if (count > MAX_POINTS) count = MAX_POINTS;
	if (count > 0)
		memcpy(points, xyIdTime, (size_t)count * sizeof(tTouchData));
	pointCount = count;
}
