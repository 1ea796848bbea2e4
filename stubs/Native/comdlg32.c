/* Stand-in for comdlg32.dll's open-file dialog (GetOpenFileName), which src/ImportMgr.cs calls through
   DllImport("Comdlg32.dll"). No window: it answers with the file that SetOpenFileAnswer named (the Player's
   "file PATH"), for the next dialog only, and is cancelled (returns 0) when none was named. Built by
   setup.sh as Comdlg32.dll.so, the first name .NET probes for "Comdlg32.dll" beside the app on Linux. */
#include <stdio.h>
#include <string.h>

/* OPENFILENAME as src/OpenFileName.cs lays it out; CharSet.Auto marshals its strings as UTF-8 here. */
typedef struct {
    int structSize; void *dlgOwner, *instance; const char *filter; char *customFilter;
    int maxCustFilter, filterIndex; char *file; int maxFile; char *fileTitle; int maxFileTitle;
    const char *initialDir, *title; int flags; short fileOffset, fileExtension; const char *defExt;
    void *custData, *hook; const char *templateName; void *reservedPtr; int reservedInt, flagsEx;
} OpenFileName;

static char answer[4096];

void SetOpenFileAnswer(const char *path) { snprintf(answer, sizeof answer, "%s", path ? path : ""); }

/* The chosen path into file (the name alone into fileTitle); 0 when cancelled or the buffer is too small. */
int GetOpenFileName(OpenFileName *ofn)
{
    size_t n = strlen(answer);
    const char *base = strrchr(answer, '/'), *dot;
    int ok = n > 0 && ofn->file && n < (size_t)ofn->maxFile;
    if (ok) {
        base = base ? base + 1 : answer;
        dot = strrchr(base, '.');
        memcpy(ofn->file, answer, n + 1);
        if (ofn->fileTitle && strlen(base) < (size_t)ofn->maxFileTitle) strcpy(ofn->fileTitle, base);
        ofn->fileOffset = (short)(base - answer);
        ofn->fileExtension = (short)(dot ? dot + 1 - answer : 0);
    }
    answer[0] = 0;
    return ok;
}
