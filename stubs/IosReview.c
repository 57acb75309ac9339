/*
 * Stand-in for the iOS store review dialog that src/LorriTro/RateInsideAppiOS.cs imports from
 * "__Internal" (the app binary); the start maps that import to this library (lib__Internal.so,
 * built with the stubs). It prints the request and answers that the dialog could be shown.
 */
#include <stdio.h>

int _DisplayReviewController(void)
{
    printf("iOS review dialog requested\n");
    fflush(stdout);
    return 1;
}
