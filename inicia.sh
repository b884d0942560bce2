#!/bin/bash
# Starts DbWatcher under Mono with its stand-ins: the Firebird server (local and cloud), the
# cloud's HTTP side, a Modbus device on the pty COM1 and, without a display, Xvfb on :99.
# Everything runs in ./run; Ctrl-C (or closing the program) stops it all.
# Usage: ./inicia.sh [registros.txt]   (register values for the device stand-in, see README)
set -e
raiz="$(cd "$(dirname "$0")" && pwd)"
run="$raiz/run"
token=DEMO
bin=bin/Debug/net48

command -v mono >/dev/null && command -v socat >/dev/null && command -v Xvfb >/dev/null && \
    [ -d /usr/share/fonts/truetype/liberation2 ] || {
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel libgdiplus xvfb socat fonts-liberation2
}
[ -f "$raiz/DbWatcher/$bin/DbWatcher.exe" ] || dotnet build "$raiz/DbWatcher.slnx"
"$raiz/stubs/firebird.sh" "$token"

mkdir -p "$run/nuvem"
chmod 777 "$run"
[ -f "$run/nuvem/usinas.txt" ] || echo "$token;Usina Demonstração;acesso1" > "$run/nuvem/usinas.txt"
[ -f "$run/registros.txt" ] || printf '1=235\n2=455\n' > "$run/registros.txt"
[ -n "$1" ] && cp "$1" "$run/registros.txt"

# As an installer would: the INI with the plant token and the RTU settings of the device
# stand-in, Geral.fdb with the access token, Comunic.dll, the drivers and fbexport.
lad="$run/lad"
mkdir -p "$lad\\Landevo\\drv" "$lad\\Landevo\\cfg\\DbWatcher" "$lad\\Landevo\\db" "$lad\\Landevo\\res"
ini="$lad\\Landevo\\cfg\\DbWatcher\\Parametros.ini"
[ -f "$ini" ] || printf '[Geral]\nToken=%s\nBaudrate=9600\nPortaSerial=COM1\nDemanda=\nPorta=502\nX=\nY=\n' "$token" > "$ini"
if [ ! -f "$lad\\Landevo\\db\\Geral.fdb" ]; then
    isql-fb -q -user SYSDBA -password masterkey <<SQL
create database 'localhost:$lad\\Landevo\\db\\Geral.fdb';
create table Acesso (Access_Token varchar(50) not null primary key);
insert into Acesso values ('acesso1');
commit;
SQL
fi
cp "$raiz/Comunic/$bin/Comunic.dll" "$lad\\Landevo\\drv\\Comunic.dll"
cp "$raiz/Comunic/$bin/EasyModbus.dll" "$run/"
for d in "$raiz"/*/; do
    m=$(basename "$d")
    [ -f "$d$bin/$m.dll" ] && [ "$m" != Comunic ] && [ "$m" != DbWatcher ] && [ "$m" != UsinaLibrary ] && cp "$d$bin/$m.dll" "$lad\\Landevo\\drv/"
done
printf '#!/bin/sh\nexec mono "%s" "$@"\n' "$raiz/stubs/FbExport/$bin/FbExport.exe" > "$lad\\Landevo\\res\\fbexport"
chmod +x "$lad\\Landevo\\res\\fbexport"

trap 'kill $(jobs -p) 2>/dev/null' EXIT
cd "$run"
mono "$raiz/stubs/Nuvem/$bin/Nuvem.exe" 18080 "$run/nuvem/usinas.txt" &
mono "$raiz/stubs/ModbusDevice/$bin/ModbusDevice.exe" --rtu COM1 --file "$run/registros.txt" &
if [ -z "$DISPLAY" ]; then
    n=99
    while [ -e /tmp/.X$n-lock ]; do n=$((n + 1)); done
    Xvfb :$n -screen 0 1024x768x24 -noreset &
    export DISPLAY=:$n
    echo "DbWatcher no display :$n"
    sleep 1
fi
sleep 1
PATH="$raiz/stubs/bin:$PATH" LocalAppData="$lad" FONTCONFIG_FILE="$raiz/fonts.conf" mono "$raiz/DbWatcher/$bin/DbWatcher.exe"
