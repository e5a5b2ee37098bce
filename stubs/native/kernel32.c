/* Stand-in for the two kernel32 calls that the feature-flag wrappers make, LoadLibrary and
 * GetProcAddress, over dlopen and dlsym. Built as libkernel32.so, where Mono looks for "kernel32". */
#include <dlfcn.h>
#include <stddef.h>

void *LoadLibrary(const char *fileName)
{
    return dlopen(fileName, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *procName)
{
    return module ? dlsym(module, procName) : NULL;
}
