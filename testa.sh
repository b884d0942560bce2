#!/bin/bash
# Builds everything and runs every test assembly under Mono (on one Xvfb), one process each, with
# the Firebird server started. Prints "N passed, N failed"; exits non-zero when a test fails or
# nothing ran.
raiz="$(cd "$(dirname "$0")" && pwd)"
cd "$raiz"
dotnet build DbWatcher.slnx 2>&1 | grep -E "error|Build succeeded|Build FAILED" | sort -u
[ "${PIPESTATUS[0]}" -eq 0 ] || { echo "0 passed, 1 failed"; exit 1; }
stubs/firebird.sh
export PATH="$raiz/stubs/bin:$PATH"
export FONTCONFIG_FILE="$raiz/fonts.conf"
console="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# One X server for the whole run, waited for until a client can open it, and never reset: a
# server resets when its last client leaves, and each test process's libgdiplus opens and closes
# a display just before WinForms opens its own, which then could find no display.
n=99
while [ -e /tmp/.X$n-lock ]; do n=$((n + 1)); done
Xvfb :$n -screen 0 1024x768x24 -nolisten tcp -noreset > /dev/null 2>&1 &
trap "kill $!" EXIT
export DISPLAY=:$n
for i in $(seq 1 100); do xdpyinfo > /dev/null 2>&1 && break; sleep 0.2; done
passou=0; falhou=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    # Output goes through a file: a stand-in left running must not hold a pipe open.
    mono "$console" "$dll" -parallel none -noshadow > tests/saida.txt 2>&1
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
