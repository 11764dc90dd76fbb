/* Stand-in for the game plug-in DismembermentASI.asi: the two exports the mod calls
 * (AddBoneDraw, RemoveBoneDraw), which here only record the requests in memory, plus
 * BoneDrawCount / BoneDrawAt / ClearBoneDraws so a test or the runner can read the record.
 * The mod passes a ped handle and two bone ids (start and end bone of the cut). Not thread-safe. */
#include <stdlib.h>

typedef struct { int ped, startBone, endBone; } BoneDraw;

static BoneDraw *draws;
static int count, cap;

void AddBoneDraw(int ped, int startBone, int endBone)
{
    if (count == cap) {
        int nc = cap ? cap * 2 : 16;
        BoneDraw *d = realloc(draws, nc * sizeof *d);
        if (!d) return;
        draws = d; cap = nc;
    }
    draws[count].ped = ped;
    draws[count].startBone = startBone;
    draws[count].endBone = endBone;
    count++;
}

/* Removes every record of the ped, keeping the order of the others. */
void RemoveBoneDraw(int ped)
{
    int i, j = 0;
    for (i = 0; i < count; i++)
        if (draws[i].ped != ped) draws[j++] = draws[i];
    count = j;
}

int BoneDrawCount(void) { return count; }

/* Copies record index (0 = oldest) into the non-NULL pointers; returns 1, or 0 when out of range. */
int BoneDrawAt(int index, int *ped, int *startBone, int *endBone)
{
    if (index < 0 || index >= count) return 0;
    if (ped) *ped = draws[index].ped;
    if (startBone) *startBone = draws[index].startBone;
    if (endBone) *endBone = draws[index].endBone;
    return 1;
}

void ClearBoneDraws(void) { count = 0; }
