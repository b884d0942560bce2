#!/bin/bash
# Builds everything and runs every test assembly under Mono (on Xvfb), one process each, with
# the Firebird server started. Prints "N passed, N failed"; exits non-zero when a test fails or
# nothing ran.
raiz="$(cd "$(dirname "$0")" && pwd)"
cd "$raiz"
dotnet build DbWatcher.slnx 2>&1 | grep -E "error|Build succeeded|Build FAILED" | sort -u
[ "${PIPESTATUS[0]}" -eq 0 ] || { echo "0 passed, 1 failed"; exit 1; }
stubs/firebird.sh
export PATH="$raiz/stubs/bin:$PATH"
console="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passou=0; falhou=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    # Output goes through a file: a stand-in left running must not hold a pipe open.
    xvfb-run -a -s "-screen 0 1024x768x24" mono "$console" "$dll" -parallel none -noshadow > tests/saida.txt 2>&1
    saida=$(cat tests/saida.txt)
    echo "$saida" | grep -vE "^\s+at |^\*\* \(mono|^$|gdip_bitmap"
    linha=$(echo "$saida" | grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
    if [ -z "$linha" ]; then
        falhou=$((falhou + 1))
        continue
    fi
    read total erros falhas <<< "$(echo "$linha" | sed -E 's/Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+).*/\1 \2 \3/')"
    passou=$((passou + total - falhas))
    falhou=$((falhou + falhas + erros))
done
echo "$passou passed, $falhou failed"
[ "$falhou" -eq 0 ] && [ "$passou" -gt 0 ]
