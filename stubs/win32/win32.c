/*
 * Stand-in for the three Windows calls that ScreenCapture makes (GetDC and ReleaseDC in
 * User32, BitBlt in Gdi32). The screen is a device and is not rebuilt: this copies no
 * pixels, so the captured backdrop stays blank. Built by win32.targets where the OS is
 * not Windows.
 */
void *GetDC(void *hwnd)
{
	return 0;
}

int ReleaseDC(void *hwnd, void *hdc)
{
	return 1;
}

int BitBlt(void *hdcDest, int x, int y, int width, int height, void *hdcSrc, int xSrc, int ySrc, int rop)
{
	return 0;
}
