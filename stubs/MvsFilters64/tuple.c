/* Plain stand-in for the native library MvsFilters64 (MvpTupleApi part), which cannot be had here.
 * It lets the C# code run and is not the real engine. Tuples hold int32, float, double or strings
 * (malloc'd char* arrays); every operation is computed for real. Outputs get fresh data and the
 * old content of *out is never freed, since the caller may pass one tuple as input and output. */
#include <math.h>
#include <stdio.h>
#include "mvp_types.h"

#define STR(t) ((char **)(t)->pData.v)

static size_t esz(int type) { return type == MVP_TUPLE_INTEGER || type == MVP_TUPLE_FLOAT ? 4 : 8; }
static int isnum(const MvpTuple *t) { return t->dataType >= MVP_TUPLE_INTEGER && t->dataType <= MVP_TUPLE_FLOAT; }
static int compat(const MvpTuple *a, const MvpTuple *b)
{
    return (isnum(a) && isnum(b)) || (a->dataType == MVP_TUPLE_STRING && b->dataType == MVP_TUPLE_STRING);
}
/* INTEGER < FLOAT < REAL */
static int promote(int a, int b)
{
    static const int rank[] = { 0, 0, 2, 1, 3 };
    return rank[a] >= rank[b] ? a : b;
}

static void mk(MvpTuple *t, int type, int n)
{
    t->dataType = type;
    t->nData = n;
    t->pData.v = calloc(n > 0 ? n : 1, esz(type));
}

static double get(const MvpTuple *t, int i)
{
    switch (t->dataType) {
    case MVP_TUPLE_INTEGER: return t->pData.s32[i];
    case MVP_TUPLE_FLOAT: return t->pData.f32[i];
    case MVP_TUPLE_REAL: return t->pData.f64[i];
    }
    return 0;
}

static void put(MvpTuple *t, int i, double v)
{
    switch (t->dataType) {
    case MVP_TUPLE_INTEGER: t->pData.s32[i] = (int32_t)(int64_t)v; break;
    case MVP_TUPLE_FLOAT: t->pData.f32[i] = (float)v; break;
    case MVP_TUPLE_REAL: t->pData.f64[i] = v; break;
    }
}

/* d[di] = s[si], converting numbers to d's type */
static void cp(MvpTuple *d, int di, const MvpTuple *s, int si)
{
    if (d->dataType == MVP_TUPLE_STRING) {
        free(STR(d)[di]);
        STR(d)[di] = strdup(STR(s)[si]);
    } else
        put(d, di, get(s, si));
}

static int cmp(const MvpTuple *a, int i, const MvpTuple *b, int j)
{
    double x, y;
    if (a->dataType == MVP_TUPLE_STRING) return strcmp(STR(a)[i], STR(b)[j]);
    x = get(a, i);
    y = get(b, j);
    return (x > y) - (x < y);
}

static int gather(const MvpTuple *t, const int *idx, int n, int type, MvpTuple *out)
{
    int i;
    MvpTuple r;
    mk(&r, type, n);
    for (i = 0; i < n; i++) cp(&r, i, t, idx[i]);
    *out = r;
    return MVP_OK;
}

static const MvpTuple *g_sort;
static int cmpidx(const void *a, const void *b)
{
    int i = *(const int *)a, j = *(const int *)b, c = cmp(g_sort, i, g_sort, j);
    return c ? c : i - j;
}

static int *sortidx(const MvpTuple *t)
{
    int i, *idx = malloc(sizeof(int) * (t->nData > 0 ? t->nData : 1));
    for (i = 0; i < t->nData; i++) idx[i] = i;
    g_sort = t;
    qsort(idx, t->nData, sizeof(int), cmpidx);
    return idx;
}

/* Reads the positions in idx (numeric) into a new int array; NULL if one is outside [0, n). */
static int *positions(const MvpTuple *idx, int n)
{
    int i, *p = malloc(sizeof(int) * (idx->nData > 0 ? idx->nData : 1));
    for (i = 0; i < idx->nData; i++) {
        p[i] = (int)get(idx, i);
        if (p[i] < 0 || p[i] >= n) { free(p); return NULL; }
    }
    return p;
}

int mvpCreateEmptyTuple(MvpTuple *t)
{
    memset(t, 0, sizeof(*t));
    return MVP_OK;
}

int mvpReleaseTuple(MvpTuple t)
{
    int i;
    if (t.dataType == MVP_TUPLE_STRING)
        for (i = 0; i < t.nData; i++) free(STR(&t)[i]);
    free(t.pData.v);
    return MVP_OK;
}

int mvpTupleLength(MvpTuple t, int *len)
{
    *len = t.nData;
    return MVP_OK;
}

/* ---- generation ---- */

static int genconst(int n, int type, double v, const char *s, MvpTuple *out)
{
    int i;
    MvpTuple r;
    if (n < 0) return MVP_TUPLE_ERR_LENGTH;
    mk(&r, type, n);
    for (i = 0; i < n; i++)
        if (type == MVP_TUPLE_STRING) STR(&r)[i] = strdup(s ? s : "");
        else put(&r, i, v);
    *out = r;
    return MVP_OK;
}
int mvpTupleGenConstF32(int n, float c, MvpTuple *t) { return genconst(n, MVP_TUPLE_FLOAT, c, NULL, t); }
int mvpTupleGenConstF64(int n, double c, MvpTuple *t) { return genconst(n, MVP_TUPLE_REAL, c, NULL, t); }
int mvpTupleGenConstS32(int n, int c, MvpTuple *t) { return genconst(n, MVP_TUPLE_INTEGER, c, NULL, t); }
int mvpTupleGenConstString(int n, const char *c, MvpTuple *t) { return genconst(n, MVP_TUPLE_STRING, 0, c, t); }

/* start, start + step, ... up to but not including end */
static int genseq(double s, double e, double step, int type, MvpTuple *out)
{
    int i, n;
    MvpTuple r;
    if (step == 0) return MVP_TUPLE_ERR_INVALID_RANGE;
    n = (e - s) / step > 0 ? (int)ceil((e - s) / step - 1e-9) : 0;
    mk(&r, type, n);
    for (i = 0; i < n; i++) put(&r, i, s + i * step);
    *out = r;
    return MVP_OK;
}
int mvpTupleGenSequenceF32(float s, float e, float step, MvpTuple *t) { return genseq(s, e, step, MVP_TUPLE_FLOAT, t); }
int mvpTupleGenSequenceF64(double s, double e, double step, MvpTuple *t) { return genseq(s, e, step, MVP_TUPLE_REAL, t); }
int mvpTupleGenSequenceS32(int s, int e, int step, MvpTuple *t) { return genseq(s, e, step, MVP_TUPLE_INTEGER, t); }

static int genarr(int n, const void *p, int type, MvpTuple *out)
{
    int i;
    MvpTuple r;
    if (n < 0) return MVP_TUPLE_ERR_LENGTH;
    if (n > 0 && !p) return MVP_ERR_INPUT_NULL_POINTER;
    mk(&r, type, n);
    if (type != MVP_TUPLE_STRING) memcpy(r.pData.v, p, esz(type) * n);
    else for (i = 0; i < n; i++) STR(&r)[i] = strdup(((char *const *)p)[i] ? ((char *const *)p)[i] : "");
    *out = r;
    return MVP_OK;
}
int mvpTupleGenFromArrayF32(int n, const float *p, MvpTuple *t) { return genarr(n, p, MVP_TUPLE_FLOAT, t); }
int mvpTupleGenFromArrayF64(int n, const double *p, MvpTuple *t) { return genarr(n, p, MVP_TUPLE_REAL, t); }
int mvpTupleGenFromArrayS32(int n, const int32_t *p, MvpTuple *t) { return genarr(n, p, MVP_TUPLE_INTEGER, t); }
int mvpTupleGenFromArrayString(int n, char *const *p, MvpTuple *t) { return genarr(n, p, MVP_TUPLE_STRING, t); }

/* ---- element-wise ---- */

enum { ABS, COS, SIN, LOG, SQRT, DEG, RAD, DBL, FLT, NOT };
static int unop(MvpTuple t, MvpTuple *out, int op)
{
    int i;
    double x, v = 0;
    MvpTuple r;
    if (op == NOT ? t.dataType != MVP_TUPLE_INTEGER : !isnum(&t)) return MVP_TUPLE_ERR_PARAMTYPE;
    mk(&r, op == ABS || op == NOT ? t.dataType : op == FLT ? MVP_TUPLE_FLOAT : MVP_TUPLE_REAL, t.nData);
    for (i = 0; i < t.nData; i++) {
        x = get(&t, i);
        switch (op) {
        case ABS: v = fabs(x); break;
        case COS: v = cos(x); break;
        case SIN: v = sin(x); break;
        case LOG: v = log(x); break;
        case SQRT: v = sqrt(x); break;
        case DEG: v = x * 180 / M_PI; break;
        case RAD: v = x * M_PI / 180; break;
        case DBL: case FLT: v = x; break;
        case NOT: v = ~t.pData.s32[i]; break;
        }
        put(&r, i, v);
    }
    *out = r;
    return MVP_OK;
}
int mvpTupleAbs(MvpTuple t, MvpTuple *o) { return unop(t, o, ABS); }
int mvpTupleCos(MvpTuple t, MvpTuple *o) { return unop(t, o, COS); }
int mvpTupleSin(MvpTuple t, MvpTuple *o) { return unop(t, o, SIN); }
int mvpTupleLog(MvpTuple t, MvpTuple *o) { return unop(t, o, LOG); }
int mvpTupleSqrt(MvpTuple t, MvpTuple *o) { return unop(t, o, SQRT); }
int mvpTupleDeg(MvpTuple t, MvpTuple *o) { return unop(t, o, DEG); }
int mvpTupleRad(MvpTuple t, MvpTuple *o) { return unop(t, o, RAD); }
int mvpTupleDouble(MvpTuple t, MvpTuple *o) { return unop(t, o, DBL); }
int mvpTupleFloat(MvpTuple t, MvpTuple *o) { return unop(t, o, FLT); }
int mvpTupleNot(MvpTuple t, MvpTuple *o) { return unop(t, o, NOT); }

/* Equal lengths, or one side of length 1 applied to every element of the other. */
enum { ADD, SUB, MULT, GT, GE, LT, LE, AND, OR, XOR };
static int binop(MvpTuple a, MvpTuple b, MvpTuple *out, int op)
{
    int i, n, ia, ib, c;
    double x, y, v = 0;
    MvpTuple r;
    if (op >= AND ? a.dataType != MVP_TUPLE_INTEGER || b.dataType != MVP_TUPLE_INTEGER
        : op >= GT ? !compat(&a, &b) : !isnum(&a) || !isnum(&b))
        return MVP_TUPLE_ERR_PARAMTYPE;
    if (a.nData == b.nData || b.nData == 1) n = a.nData;
    else if (a.nData == 1) n = b.nData;
    else return MVP_TUPLE_ERR_LENGTH;
    mk(&r, op >= GT ? MVP_TUPLE_INTEGER : promote(a.dataType, b.dataType), n);
    for (i = 0; i < n; i++) {
        ia = a.nData == 1 ? 0 : i;
        ib = b.nData == 1 ? 0 : i;
        c = cmp(&a, ia, &b, ib);
        x = a.dataType == MVP_TUPLE_STRING ? 0 : get(&a, ia);
        y = b.dataType == MVP_TUPLE_STRING ? 0 : get(&b, ib);
        switch (op) {
        case ADD: v = x + y; break;
        case SUB: v = x - y; break;
        case MULT: v = x * y; break;
        case GT: v = c > 0; break;
        case GE: v = c >= 0; break;
        case LT: v = c < 0; break;
        case LE: v = c <= 0; break;
        case AND: v = a.pData.s32[ia] & b.pData.s32[ib]; break;
        case OR: v = a.pData.s32[ia] | b.pData.s32[ib]; break;
        case XOR: v = a.pData.s32[ia] ^ b.pData.s32[ib]; break;
        }
        put(&r, i, v);
    }
    *out = r;
    return MVP_OK;
}
int mvpTupleAdd(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, ADD); }
int mvpTupleSub(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, SUB); }
int mvpTupleMult(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, MULT); }
int mvpTupleGreaterElem(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, GT); }
int mvpTupleGreaterEqualElem(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, GE); }
int mvpTupleLessElem(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, LT); }
int mvpTupleLessEqualElem(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, LE); }
int mvpTupleAnd(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, AND); }
int mvpTupleOr(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, OR); }
int mvpTupleXor(MvpTuple a, MvpTuple b, MvpTuple *o) { return binop(a, b, o, XOR); }

/* ---- statistics: one element each ---- */

enum { MAX, MIN, MEAN, MEDIAN, SUM };
static int stat(MvpTuple t, MvpTuple *out, int op)
{
    int i, k = 0, *idx;
    double s = 0;
    int64_t si = 0;
    MvpTuple r;
    if (!isnum(&t)) return MVP_TUPLE_ERR_PARAMTYPE;
    if (t.nData == 0) return MVP_TUPLE_ERR_LENGTH;
    if (op == MAX || op == MIN) {
        for (i = 1; i < t.nData; i++)
            if (cmp(&t, i, &t, k) == (op == MAX ? 1 : -1)) k = i;
        return gather(&t, &k, 1, t.dataType, out);
    }
    if (op == MEDIAN) {
        idx = sortidx(&t);
        k = idx[t.nData / 2];
        free(idx);
        return gather(&t, &k, 1, t.dataType, out);
    }
    for (i = 0; i < t.nData; i++) {
        s += get(&t, i);
        if (t.dataType == MVP_TUPLE_INTEGER) si += t.pData.s32[i];
    }
    /* an int sum beyond int32 is given as REAL */
    mk(&r, op == MEAN || (t.dataType == MVP_TUPLE_INTEGER && si != (int32_t)si) ? MVP_TUPLE_REAL : t.dataType, 1);
    put(&r, 0, op == MEAN ? s / t.nData : t.dataType == MVP_TUPLE_INTEGER ? (double)si : s);
    *out = r;
    return MVP_OK;
}
int mvpTupleMax(MvpTuple t, MvpTuple *o) { return stat(t, o, MAX); }
int mvpTupleMin(MvpTuple t, MvpTuple *o) { return stat(t, o, MIN); }
int mvpTupleMean(MvpTuple t, MvpTuple *o) { return stat(t, o, MEAN); }
int mvpTupleMedian(MvpTuple t, MvpTuple *o) { return stat(t, o, MEDIAN); }
int mvpTupleSum(MvpTuple t, MvpTuple *o) { return stat(t, o, SUM); }

/* ---- sort, search, select ---- */

int mvpTupleSort(MvpTuple t, MvpTuple *out)
{
    int *idx = sortidx(&t), ret = gather(&t, idx, t.nData, t.dataType, out);
    free(idx);
    return ret;
}

int mvpTupleSortIndex(MvpTuple t, MvpTuple *out)
{
    int i, *idx = sortidx(&t);
    MvpTuple r;
    mk(&r, MVP_TUPLE_INTEGER, t.nData);
    for (i = 0; i < t.nData; i++) r.pData.s32[i] = idx[i];
    free(idx);
    *out = r;
    return MVP_OK;
}

/* positions in t of the elements equal to any element of toFind */
int mvpTupleFind(MvpTuple t, MvpTuple toFind, MvpTuple *out)
{
    int i, j, n = 0;
    MvpTuple r;
    if (toFind.nData > 0 && !compat(&t, &toFind)) return MVP_TUPLE_ERR_PARAMTYPE;
    mk(&r, MVP_TUPLE_INTEGER, t.nData);
    for (i = 0; i < t.nData; i++)
        for (j = 0; j < toFind.nData; j++)
            if (cmp(&t, i, &toFind, j) == 0) { r.pData.s32[n++] = i; break; }
    r.nData = n;
    *out = r;
    return MVP_OK;
}

int mvpTupleSelect(MvpTuple t, MvpTuple idx, MvpTuple *out)
{
    int ret, *p;
    if (idx.nData > 0 && !isnum(&idx)) return MVP_TUPLE_ERR_PARAMTYPE;
    if (!(p = positions(&idx, t.nData))) return MVP_TUPLE_ERR_INDEX;
    ret = gather(&t, p, idx.nData, t.dataType, out);
    free(p);
    return ret;
}

int mvpTupleSelectMask(MvpTuple t, MvpTuple mask, MvpTuple *out)
{
    int i, n = 0, ret, *p;
    if (mask.nData != t.nData) return MVP_TUPLE_ERR_LENGTH;
    if (mask.nData > 0 && mask.dataType != MVP_TUPLE_INTEGER) return MVP_TUPLE_ERR_BOOLEAN;
    p = malloc(sizeof(int) * (t.nData + 1));
    for (i = 0; i < t.nData; i++) {
        if (mask.pData.s32[i] != 0 && mask.pData.s32[i] != 1) { free(p); return MVP_TUPLE_ERR_BOOLEAN; }
        if (mask.pData.s32[i]) p[n++] = i;
    }
    ret = gather(&t, p, n, t.dataType, out);
    free(p);
    return ret;
}

int mvpTupleRemove(MvpTuple t, MvpTuple idx, MvpTuple *out)
{
    int i, n = 0, ret, *p;
    char *gone;
    if (idx.nData > 0 && !isnum(&idx)) return MVP_TUPLE_ERR_PARAMTYPE;
    if (!(p = positions(&idx, t.nData))) return MVP_TUPLE_ERR_INDEX;
    gone = calloc(t.nData + 1, 1);
    for (i = 0; i < idx.nData; i++) gone[p[i]] = 1;
    p = realloc(p, sizeof(int) * (t.nData + 1));
    for (i = 0; i < t.nData; i++)
        if (!gone[i]) p[n++] = i;
    ret = gather(&t, p, n, t.dataType, out);
    free(p);
    free(gone);
    return ret;
}

/* dst = src with dst[idx[i]] = repl[i] (or repl[0] when repl has one element) */
int mvpTupleReplace(MvpTuple t, MvpTuple idx, MvpTuple repl, MvpTuple *out)
{
    int i, *p;
    MvpTuple r;
    if (!compat(&t, &repl) || (idx.nData > 0 && !isnum(&idx))) return MVP_TUPLE_ERR_PARAMTYPE;
    if (repl.nData != idx.nData && repl.nData != 1) return MVP_TUPLE_ERR_LENGTH;
    if (!(p = positions(&idx, t.nData))) return MVP_TUPLE_ERR_INDEX;
    mk(&r, t.dataType == MVP_TUPLE_STRING ? t.dataType : promote(t.dataType, repl.dataType), t.nData);
    for (i = 0; i < t.nData; i++) cp(&r, i, &t, i);
    for (i = 0; i < idx.nData; i++) cp(&r, p[i], &repl, repl.nData == 1 ? 0 : i);
    free(p);
    *out = r;
    return MVP_OK;
}

int mvpTupleConcat(MvpTuple a, MvpTuple b, MvpTuple *out)
{
    int i, type;
    MvpTuple r;
    if (a.nData == 0) type = b.dataType;
    else if (b.nData == 0) type = a.dataType;
    else if (!compat(&a, &b)) return MVP_TUPLE_ERR_PARAMTYPE;
    else type = a.dataType == MVP_TUPLE_STRING ? a.dataType : promote(a.dataType, b.dataType);
    mk(&r, type, a.nData + b.nData);
    for (i = 0; i < a.nData; i++) cp(&r, i, &a, i);
    for (i = 0; i < b.nData; i++) cp(&r, a.nData + i, &b, i);
    *out = r;
    return MVP_OK;
}

/* elements left..right, both included */
int mvpTupleSelectRange(MvpTuple t, int left, int right, MvpTuple *out)
{
    int i, ret, *p;
    if (left < 0 || right >= t.nData || left > right) return MVP_TUPLE_ERR_INDEX;
    p = malloc(sizeof(int) * (right - left + 1));
    for (i = left; i <= right; i++) p[i - left] = i;
    ret = gather(&t, p, right - left + 1, t.dataType, out);
    free(p);
    return ret;
}

int mvpTupleSelectRank(MvpTuple t, int idx, MvpTuple *out)
{
    if (idx < 0 || idx >= t.nData) return MVP_TUPLE_ERR_INDEX;
    return gather(&t, &idx, 1, t.dataType, out);
}

/* The caller's buffer is 2048 bytes. */
int mvpTupleSelectString(MvpTuple t, int idx, char *buf)
{
    if (t.dataType != MVP_TUPLE_STRING) return MVP_TUPLE_ERR_PARAMTYPE;
    if (idx < 0 || idx >= t.nData) return MVP_TUPLE_ERR_INDEX;
    snprintf(buf, 2048, "%s", STR(&t)[idx]);
    return MVP_OK;
}

/* Each element through printf's format: its conversion letter picks int, double or string. */
int mvpTupleString(MvpTuple t, const char *format, MvpTuple *out)
{
    int i;
    char buf[2048];
    const char *f = format && *format ? format : t.dataType == MVP_TUPLE_STRING ? "%s" : t.dataType == MVP_TUPLE_INTEGER ? "%d" : "%g";
    const char *pc = strchr(f, '%');
    char conv = pc ? pc[1 + strcspn(pc + 1, "diouxXcfFeEgGaAs")] : 0;
    MvpTuple r;
    if (!conv || (conv == 's') != (t.dataType == MVP_TUPLE_STRING))
        return MVP_TUPLE_ERR_PARAMTYPE;
    mk(&r, MVP_TUPLE_STRING, t.nData);
    for (i = 0; i < t.nData; i++) {
        if (conv == 's') snprintf(buf, sizeof(buf), f, STR(&t)[i]);
        else if (strchr("diouxXc", conv)) snprintf(buf, sizeof(buf), f, (int)get(&t, i));
        else snprintf(buf, sizeof(buf), f, get(&t, i));
        STR(&r)[i] = strdup(buf);
    }
    *out = r;
    return MVP_OK;
}

/* ---- files: int32 dataType, int32 nData, then the raw values or, per string, int32 length + bytes ---- */

int mvpWriteTuple(MvpTuple t, const char *file)
{
    int i, len;
    FILE *f = fopen(file, "wb");
    if (!f) return MVP_TUPLE_ERR_OPERATION_FAILURE;
    fwrite(&t.dataType, 4, 1, f);
    fwrite(&t.nData, 4, 1, f);
    if (t.dataType != MVP_TUPLE_STRING) fwrite(t.pData.v, esz(t.dataType), t.nData, f);
    else for (i = 0; i < t.nData; i++) {
        len = (int)strlen(STR(&t)[i]);
        fwrite(&len, 4, 1, f);
        fwrite(STR(&t)[i], 1, len, f);
    }
    return fclose(f) ? MVP_TUPLE_ERR_OPERATION_FAILURE : MVP_OK;
}

int mvpReadTuple(const char *file, MvpTuple *out)
{
    int i, len, type, n, ok;
    MvpTuple r;
    FILE *f = fopen(file, "rb");
    if (!f) return MVP_TUPLE_ERR_OPERATION_FAILURE;
    ok = fread(&type, 4, 1, f) == 1 && fread(&n, 4, 1, f) == 1 && type >= 0 && type <= MVP_TUPLE_STRING && n >= 0;
    if (ok) {
        mk(&r, type, n);
        if (type != MVP_TUPLE_STRING) ok = fread(r.pData.v, esz(type), n, f) == (size_t)n;
        else for (i = 0; ok && i < n; i++) {
            ok = fread(&len, 4, 1, f) == 1 && len >= 0 && (STR(&r)[i] = calloc(len + 1, 1))
                 && fread(STR(&r)[i], 1, len, f) == (size_t)len;
        }
        if (ok) *out = r;
        else mvpReleaseTuple(r);
    }
    fclose(f);
    return ok ? MVP_OK : MVP_TUPLE_ERR_OPERATION_FAILURE;
}
