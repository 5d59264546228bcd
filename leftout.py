#!/usr/bin/env python3
"""Settles LeftOut.props: the first-commit files that do not compile yet, left out of Frontline.csproj.

    python3 leftout.py                 build, leave out the files with errors, build again, until green
    python3 leftout.py --try F [F...]  take these files (or folders) off the list first, then settle
    python3 leftout.py --fresh         start from an empty list (every file in), then settle
    python3 leftout.py --twice F WHY   leave F out for good: its class stands twice and the other copy is built
    python3 leftout.py --union --also P  after a merge: what either side built is tried, the rest stays out
                                       (--also may be given once for each branch merged)
    python3 leftout.py --also P        with --fresh after a merge: P is the other side's LeftOut.props; the
                                       files it built are kept as this side's are, its decisions join

Files that built before the run are kept where they can be: when one of them breaks because a file
taken back in declares a type of the same name, the file taken back goes out instead.

Entries whose reason starts with "stands twice" are decisions, not build errors: --fresh keeps them.

Each file is grouped under the first thing its first error misses. The README's section between
the LEFT-OUT markers is rewritten from the list. Errors in files that are not of the first commit
(stand-ins, added classes, the start) stop the script: those must compile.
"""
import collections, os, re, subprocess, sys

ROOT = os.path.dirname(os.path.abspath(__file__))
PROPS = os.path.join(ROOT, 'LeftOut.props')
README = os.path.join(ROOT, 'README.md')
ERROR = re.compile(r'^(?P<file>[^(\n]+?)\((?P<line>\d+),(?P<col>\d+)\): error (?P<code>CS\d+): (?P<msg>.*?)(?: \[[^\]]*\])?$')
ENTRY = re.compile(r'<Compile Remove="([^"]+)" />')
GROUP = re.compile(r'<!-- (.*) -->')


def first_commit_files():
    git = lambda *a: subprocess.run(('git',) + a, cwd=ROOT, capture_output=True, text=True, check=True).stdout
    first = git('rev-list', '--max-parents=0', 'HEAD').split()[-1]
    files = {p for p in git('ls-tree', '-r', '--name-only', first).splitlines() if p.endswith('.cs')}
    # The first commit's files have moved since (out of its numbered folders): follow the renames.
    for line in git('log', '--reverse', '--format=', '--name-status', '-M', '-l0', '--diff-filter=R', 'HEAD').splitlines():
        status, *paths = line.split('\t')
        if paths and paths[0] in files:
            files.discard(paths[0])
            files.add(paths[1])
    return files


def load(path=PROPS):
    """Returns {file: reason} from LeftOut.props."""
    left = {}
    reason = ''
    if os.path.exists(path):
        for line in open(path, encoding='utf-8'):
            g = GROUP.search(line)
            if g and 'Compile Remove' not in line:
                reason = unesc(g.group(1))
            m = ENTRY.search(line)
            if m:
                left[m.group(1)] = reason
    return left


def esc(text):
    return text.replace('--', '- -').replace('&', '&amp;').replace('<', '&lt;').replace('>', '&gt;').replace('"', '&quot;')


def unesc(text):
    return text.replace('&quot;', '"').replace('&gt;', '>').replace('&lt;', '<').replace('&amp;', '&')


def save(left):
    groups = collections.defaultdict(list)
    for f, r in left.items():
        groups[r].append(f)
    out = ['<Project>',
           '  <!-- First-commit files that do not compile yet, left out of the build by name and grouped by',
           '       the first thing each one misses. Settled by leftout.py; the list only shrinks. -->',
           '  <ItemGroup>']
    for r in sorted(groups, key=lambda r: (-len(groups[r]), r)):
        out.append(f'    <!-- {esc(r)} -->')
        out += [f'    <Compile Remove="{f}" />' for f in sorted(groups[r])]
    out += ['  </ItemGroup>', '</Project>', '']
    open(PROPS, 'w', encoding='utf-8').write('\n'.join(out))
    write_readme(groups)


def write_readme(groups):
    if not os.path.exists(README):
        return
    text = open(README, encoding='utf-8').read()
    start, end = '<!-- LEFT-OUT START -->', '<!-- LEFT-OUT END -->'
    if start not in text or end not in text:
        return
    total = sum(len(v) for v in groups.values())
    lines = [start, '', f'{total} files are left out, in {len(groups)} groups (why: the first thing each misses).', '']
    for r in sorted(groups, key=lambda r: (-len(groups[r]), r)):
        names = ', '.join(f.split('/', 1)[1][:-3] for f in sorted(groups[r]))
        lines.append(f'- {unesc(r)} ({len(groups[r])}): {names}')
    lines += ['', end]
    head, rest = text.split(start, 1)
    tail = rest.split(end, 1)[1]
    open(README, 'w', encoding='utf-8').write(head + '\n'.join(lines) + tail)


def reason(code, msg):
    q = re.findall(r"'([^']+)'", msg)
    if code in ('CS0246', 'CS0103') and q:
        return f'needs {q[0]}'
    if code == 'CS0234' and len(q) >= 2:
        return f'needs {q[1]}.{q[0]}'
    if code in ('CS1061', 'CS0117') and len(q) >= 2:
        return f'needs {q[0]}.{q[1]}'
    return f'{code}: {msg[:110]}'


def build():
    proc = subprocess.run(['dotnet', 'build', os.path.join(ROOT, 'Frontline.csproj'), '-nologo', '-v:q',
                           '-clp:NoSummary;ErrorsOnly', '-p:WarningLevel=0'],
                          cwd=ROOT, capture_output=True, text=True)
    errors = collections.OrderedDict()  # file: [(code, msg, line)]
    loose = []
    for line in proc.stdout.splitlines() + proc.stderr.splitlines():
        m = ERROR.match(line.strip())
        if m:
            path = os.path.relpath(os.path.join(ROOT, m.group('file')), ROOT).replace(os.sep, '/')
            errors.setdefault(path, []).append((m.group('code'), m.group('msg'), m.group('line')))
        elif ': error ' in line:
            loose.append(line.strip())
    return proc.returncode, errors, loose


DECLARES = re.compile(r'\b(?:class|struct|interface|enum|delegate\s+[\w<>\[\],.\s]+?)\s+(\w+)')


# Errors by which a built file tells that a re-added file declares a type of the same name again.
CLASH = {'CS0101', 'CS0104', 'CS0111', 'CS0121', 'CS0229', 'CS0260', 'CS0263', 'CS0433', 'CS0436', 'CS0579'}


def declarers(names, files, cache={}):
    """The files among these that declare a type of one of the simple names."""
    simple = {n.split('<')[0].split('.')[-1] for n in names}
    found = []
    for f in files:
        if f not in cache:
            try:
                cache[f] = set(DECLARES.findall(open(os.path.join(ROOT, f), encoding='utf-8', errors='replace').read()))
            except OSError:
                cache[f] = set()
        if cache[f] & simple:
            found.append(f)
    return found


def main(args):
    first = first_commit_files()
    left = load()
    kept = first - set(left)
    while '--also' in args:
        i = args.index('--also')
        other = load(args[i + 1])
        args = args[:i] + args[i + 2:]
        kept |= first - set(other)
        for f, r in other.items():
            if r.startswith('stands twice'):
                left[f] = r
        kept -= {f for f, r in left.items() if r.startswith('stands twice')}
    if '--twice' in args:
        i = args.index('--twice')
        left[args[i + 1]] = 'stands twice: ' + args[i + 2]
        kept.discard(args[i + 1])
        args = args[:i] + args[i + 3:]
    if '--fresh' in args:
        left = {f: r for f, r in left.items() if r.startswith('stands twice')}
    elif '--union' in args:
        # After a merge: take back what either side built; what neither built stays out.
        left = {f: r for f, r in left.items() if f not in kept or r.startswith('stands twice')}
    if '--try' in args:
        for t in args[args.index('--try') + 1:]:
            t = t.rstrip('/')
            for f in list(left):
                if f == t or f.startswith(t + '/'):
                    del left[f]
    save(left)
    rounds = 0
    while True:
        rounds += 1
        rc, errors, loose = build()
        if rc == 0:
            break
        ours = {f: e for f, e in errors.items() if f not in first}
        if ours or (not errors and loose):
            for f, errs in ours.items():
                for code, msg, line in errs[:3]:
                    print(f'{f}({line}): {code}: {msg}')
            for l in loose[:20]:
                print(l)
            print('errors outside the first-commit files: fix these, then run again')
            return 1
        building = sorted(first - set(left))
        out = {}
        for f, errs in errors.items():
            code, msg, _ = errs[0]
            if f in kept and any(c in CLASH for c, _, _ in errs):
                names = [n for c, m, _ in errs if c in CLASH for n in re.findall(r"'([^']+)'", m)]
                culprits = [g for g in declarers(names, building) if g not in kept and g != f]
                if culprits:
                    for g in culprits:
                        out.setdefault(g, f'clashes with {f.rsplit("/", 1)[-1]}: {reason(code, msg)}')
                    continue
            out[f] = reason(code, msg)
        left.update(out)
        save(left)
        print(f'round {rounds}: {len(out)} files left out, {len(left)} in all', flush=True)
    save(left)
    print(f'green: {len(left)} first-commit files left out, {len(first) - len(left)} built')
    return 0

if __name__ == '__main__':
    sys.exit(main(sys.argv[1:]))
