#!/usr/bin/env python3
# Keeps 003's GeneratedPlugInRegistry.cs in the build while some of the plug-ins it names are still left out:
# every registration (and `using`) that doesn't compile is put between `#if LEFT_OUT_OF_THE_BUILD` and `#endif`,
# a symbol nothing defines. Run it again after a plug-in came into the build; it first takes all guards away and
# then guards only what still fails. Usage: guard_registry.py [path of RENVOLOR.GameLogic.csproj]
import os, re, subprocess, sys

project = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(__file__), '../../RENVOLOR.GameLogic/RENVOLOR.GameLogic.csproj'))
registry = os.path.join(os.path.dirname(project), 'src', 'GeneratedPlugInRegistry.cs')
IF, ENDIF = '#if LEFT_OUT_OF_THE_BUILD // not compiling yet\n', '#endif // LEFT_OUT_OF_THE_BUILD\n'
START = 'new global::RENVOLOR.PlugIns.PlugInRegistration('
error = re.compile(r'^(.+?GeneratedPlugInRegistry\.cs)\((\d+),\d+\): error (\w+)', re.M)

lines = [l for l in open(registry, encoding='utf-8').readlines() if l not in (IF, ENDIF)]
open(registry, 'w', encoding='utf-8').writelines(lines)
csproj = open(project, encoding='utf-8').read()
open(project, 'w', encoding='utf-8').write(re.sub(r'\s*<Compile Remove="src/GeneratedPlugInRegistry.cs" />', '', csproj))

for iteration in range(10):
    out = subprocess.run(['dotnet', 'build', project, '-nologo', '-v:q', '-clp:NoSummary', '-p:GenerateDocumentationFile=false'], capture_output=True, text=True).stdout
    failing = sorted({int(m.group(2)) - 1 for m in error.finditer(out)})
    if not failing:
        others = sorted({l for l in out.splitlines() if ': error ' in l})
        print(f'iteration {iteration}: the registry compiles; {len(others)} errors elsewhere')
        print('\n'.join(others[:10]))
        break
    lines = open(registry, encoding='utf-8').readlines()
    blocks = set()
    for index in failing:
        if lines[index].startswith('using '):
            blocks.add((index, index))
            continue
        first = index
        while START not in lines[first]:
            first -= 1
        last = index
        while lines[last].strip() != '),':
            last += 1
        blocks.add((first, last))
    for first, last in sorted(blocks, reverse=True):
        lines[last + 1:last + 1] = [ENDIF]
        lines[first:first] = [IF]
    open(registry, 'w', encoding='utf-8').writelines(lines)
    print(f'iteration {iteration}: guarded {len(blocks)}', flush=True)
