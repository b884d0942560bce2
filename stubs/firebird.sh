#!/bin/bash
# Installs, sets up and starts the Firebird 3 server that stands for both the local server
# (localhost, SYSDBA/masterkey) and the cloud server (db.nuvem.example mapped to 127.0.0.1,
# user USUARIO_NUVEM, one folder /etc/soltenor/<token> per plant token). Safe to run twice.
# Usage: stubs/firebird.sh [token ...]
set -e
if ! command -v fbguard >/dev/null 2>&1 && [ ! -x /usr/sbin/fbguard ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q firebird3.0-server firebird3.0-utils
fi
if ! pgrep -x fbguard >/dev/null; then
    # While the server is stopped the security database is opened embedded.
    isql-fb -user SYSDBA /var/lib/firebird/3.0/system/security3.fdb <<'SQL'
create or alter user SYSDBA password 'masterkey';
create or alter user USUARIO_NUVEM password 'SENHA_NUVEM';
grant create database to user USUARIO_NUVEM;
commit;
SQL
    mkdir -p /run/firebird3.0
    chown firebird:firebird /run/firebird3.0
    su firebird -s /bin/sh -c "/usr/sbin/fbguard -daemon -forever"
    for i in $(seq 1 50); do
        if isql-fb -user SYSDBA -password masterkey -z -q </dev/null >/dev/null 2>&1 && \
           (echo > /dev/tcp/127.0.0.1/3050) 2>/dev/null; then break; fi
        sleep 0.2
    done
fi
grep -q "db.nuvem.example" /etc/hosts || echo "127.0.0.1 db.nuvem.example" >> /etc/hosts
for token in "$@"; do
    mkdir -p "/etc/soltenor/$token"
    chown firebird:firebird /etc/soltenor "/etc/soltenor/$token"
done
