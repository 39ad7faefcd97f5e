/* Stands in for the host's native LoadApp.dll: CurveFit, the least-squares quartic fit of the curve-fitting dialog. */
#include <math.h>

/* Solves the normal equations of a least-squares polynomial of degree deg in t, with the sums of powers of t in a.
   Returns 0 when the points cannot fix that many coefficients. */
static int Solve(double a[5][6], int deg, double *c)
{
    int i, j, k, p;
    for (i = 0; i <= deg; i++)
    {
        for (p = i, j = i + 1; j <= deg; j++)
            if (fabs(a[j][i]) > fabs(a[p][i]))
                p = j;
        if (fabs(a[p][i]) < 1e-9 * a[0][0])
            return 0;
        for (k = 0; k <= deg + 1; k++)
        {
            double t = a[i][k];
            a[i][k] = a[p][k];
            a[p][k] = t;
        }
        for (j = 0; j <= deg; j++)
        {
            double f = a[j][i] / a[i][i];
            if (j == i)
                continue;
            for (k = i; k <= deg + 1; k++)
                a[j][k] -= f * a[i][k];
        }
    }
    for (i = 0; i <= deg; i++)
        c[i] = a[i][deg + 1] / a[i][i];
    return 1;
}

/* Fits y = coef[0] + coef[1]*x + coef[2]*x^2 + coef[3]*x^3 + coef[4]*x^4 to the n points (x[i], y[i]).
   With fewer than five distinct x the degree drops until the fit is fixed; the unused coefficients are 0.
   The fit is made in t = (x - mid) / half, which keeps the sums well scaled, then expanded back into powers of x. */
void CurveFit(const float *x, const float *y, int n, float *coef)
{
    static const double binom[5][5] = { { 1 }, { 1, 1 }, { 1, 2, 1 }, { 1, 3, 3, 1 }, { 1, 4, 6, 4, 1 } };
    double lo = x[0], hi = x[0], mid, half, big, a[5][6], c[5], r[5];
    int deg, i, j, k;

    for (i = 0; i < 5; i++)
        coef[i] = 0;
    for (i = 1; i < n; i++)
    {
        lo = x[i] < lo ? x[i] : lo;
        hi = x[i] > hi ? x[i] : hi;
    }
    mid = (lo + hi) / 2;
    half = hi > lo ? (hi - lo) / 2 : 1;
    for (deg = n - 1 < 4 ? n - 1 : 4; deg >= 0; deg--)
    {
        for (j = 0; j <= deg; j++)
            for (k = 0; k <= deg + 1; k++)
                a[j][k] = 0;
        for (i = 0; i < n; i++)
        {
            double t = (x[i] - mid) / half, pw[9] = { 1 };
            for (k = 1; k <= 2 * deg; k++)
                pw[k] = pw[k - 1] * t;
            for (j = 0; j <= deg; j++)
            {
                for (k = 0; k <= deg; k++)
                    a[j][k] += pw[j + k];
                a[j][deg + 1] += pw[j] * y[i];
            }
        }
        if (Solve(a, deg, c))
            break;
    }
    if (deg < 0)
        return;
    /* c[k] * ((x - mid) / half)^k = c[k] / half^k * sum over j of binom(k, j) * x^j * (-mid)^(k - j) */
    for (j = 0; j < 5; j++)
        r[j] = 0;
    for (k = 0; k <= deg; k++)
        for (j = 0; j <= k; j++)
            r[j] += c[k] / pow(half, k) * binom[k][j] * pow(-mid, k - j);
    /* A term far below the largest one over the data is round-off of the expansion: it is left at 0. */
    for (big = 0, j = 0; j < 5; j++)
        big = fmax(big, fabs(r[j]) * pow(fmax(fabs(lo), fabs(hi)), j));
    for (j = 0; j < 5; j++)
        if (fabs(r[j]) * pow(fmax(fabs(lo), fabs(hi)), j) > 1e-10 * big)
            coef[j] = (float)r[j];
}
