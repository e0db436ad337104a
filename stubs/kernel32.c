/* Stand-in for the Windows DLL Kernel32 (libKernel32.so): LoadLibrary, GetProcAddress and
   FreeLibrary over dlopen, dlsym and dlclose. */
#include <dlfcn.h>

void *LoadLibrary(const char *name) { return dlopen(name, RTLD_NOW); }

void *GetProcAddress(void *handle, const char *name) { return dlsym(handle, name); }

int FreeLibrary(void *handle) { return dlclose(handle) == 0; }
