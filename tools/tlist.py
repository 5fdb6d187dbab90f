# tlist.bf1（向聴数計算テーブル）を作る: python3 tools/tlist.py content/tlist.bf1
# 一色の牌の枚数（ShantenCalculator.MakeKey の形）ごとに、面子・塔子の数を二通り（A 面子優先、B 面子×2＋塔子の多い順）。
# 1 件 = キー、値 mA*1000+tA*100+mB*10+tB（ビッグエンディアンの int32 2 つ）、キーの小さい順。
import functools, itertools, struct, sys

@functools.lru_cache(None)
def best(c):  # 面子の数ごとの塔子の最大数
    i = next((i for i, n in enumerate(c) if n), 9)
    r = [0] + [-99] * 4 if i == 9 else [-99] * 5
    for take, dm, dt in (((i,), 0, 0), ((i, i, i), 1, 0), ((i, i + 1, i + 2), 1, 0), ((i, i), 0, 1), ((i, i + 1), 0, 1), ((i, i + 2), 0, 1)):
        d = list(c)
        for k in take:
            if k > 8 or d[k] == 0: break
            d[k] -= 1
        else:
            for m, t in enumerate(best(tuple(d))[:5 - dm]):
                r[m + dm] = max(r[m + dm], t + dt)
    return tuple(r)

def key(c):  # MakeKey と同じく孤立した１枚を消す
    for j in range(9):
        if c[j] == 1 and not any(c[max(j - 2, 0):j] + c[j + 1:j + 3]):
            c[j] = 0
    return int(''.join(map(str, c)))

table = {}
for c in itertools.product(range(5), repeat=9):
    if sum(c) <= 14:
        k = key(list(c))
        if k and k not in table:
            r = best(tuple(map(int, str(k).zfill(9))))
            mA = max(m for m in range(5) if r[m] >= 0)
            mB = max((2 * m + r[m], m) for m in range(5) if r[m] >= 0)[1]
            table[k] = mA * 1000 + r[mA] * 100 + mB * 10 + r[mB]
open(sys.argv[1], 'wb').write(b''.join(struct.pack('>ii', k, table[k]) for k in sorted(table)))
