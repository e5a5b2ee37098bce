/* Stand-in for Windows Installer (msi.dll), the two calls of UpdaterServiceUtility.Models.WinApi.
 * The installed products are listed in the file that MSI_PRODUCTS_FILE names, one
 * "{UpgradeCode} {ProductCode}" a line (none when the variable is unset; a file that can't be read
 * gives ERROR_BAD_CONFIGURATION). Strings cross as UTF-16. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_SUCCESS 0
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_BAD_CONFIGURATION 1610
#define INSTALLSTATE_ABSENT 2
#define GUID_CHARS 38
#define MAX_PRODUCTS 8192

static void narrow(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && *s && n + 1 < size; s++)
        out[n++] = *s < 0x80 ? (char)*s : '?';
    out[n] = '\0';
}

/* Reads the product list into buf; -1 when the file that MSI_PRODUCTS_FILE names can't be read. */
static long read_products(char *buf)
{
    const char *path = getenv("MSI_PRODUCTS_FILE");
    FILE *f;
    size_t n;
    buf[0] = '\0';
    if (!path || !*path)
        return 0;
    if (!(f = fopen(path, "r")))
        return -1;
    n = fread(buf, 1, MAX_PRODUCTS - 1, f);
    buf[n] = '\0';
    fclose(f);
    return (long)n;
}

/* Splits one line into its upgrade and product codes; 0 when it holds no pair. */
static int parse_line(char *line, char **upgrade, char **product)
{
    *upgrade = strtok(line, " \t");
    *product = strtok(NULL, " \t");
    return *upgrade && *product;
}

int MsiEnumRelatedProducts(const uint16_t *upgradeCode, uint32_t reserved, uint32_t index, uint16_t *productBuf)
{
    char buf[MAX_PRODUCTS], wanted[64], *upgrade, *product, *next;
    uint32_t found = 0;
    (void)reserved;
    narrow(upgradeCode, wanted, sizeof wanted);
    if (read_products(buf) < 0)
        return ERROR_BAD_CONFIGURATION;
    for (char *line = strtok_r(buf, "\r\n", &next); line; line = strtok_r(NULL, "\r\n", &next)) {
        if (!parse_line(line, &upgrade, &product) || strcasecmp(upgrade, wanted) != 0)
            continue;
        if (found++ == index) {
            size_t i = 0;
            for (; product[i] && i < GUID_CHARS; i++)
                productBuf[i] = (uint16_t)(unsigned char)product[i];
            productBuf[i] = 0;
            return ERROR_SUCCESS;
        }
    }
    return ERROR_NO_MORE_ITEMS;
}

int MsiConfigureProductEx(const uint16_t *product, int installLevel, int installState, const uint16_t *commandLine)
{
    char buf[MAX_PRODUCTS], kept[MAX_PRODUCTS + 1] = "", copy[MAX_PRODUCTS], wanted[64], *upgrade, *code, *next;
    const char *path = getenv("MSI_PRODUCTS_FILE");
    size_t keptLength = 0;
    int known = 0;
    FILE *f;
    (void)installLevel;
    (void)commandLine;
    if (installState != INSTALLSTATE_ABSENT)
        return ERROR_UNKNOWN_PRODUCT;
    narrow(product, wanted, sizeof wanted);
    if (read_products(buf) < 0)
        return ERROR_BAD_CONFIGURATION;
    for (char *line = strtok_r(buf, "\r\n", &next); line; line = strtok_r(NULL, "\r\n", &next)) {
        memcpy(copy, line, strlen(line) + 1);
        if (parse_line(copy, &upgrade, &code) && strcasecmp(code, wanted) == 0)
            known = 1;
        else
            keptLength += snprintf(kept + keptLength, sizeof kept - keptLength, "%s\n", line);
    }
    if (!known || !(f = fopen(path, "w")))
        return ERROR_UNKNOWN_PRODUCT;
    fputs(kept, f);
    fclose(f);
    return ERROR_SUCCESS;
}
