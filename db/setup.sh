#!/usr/bin/env bash
# Prepara la base de datos de WELVAVEX.RH en esta máquina: instala mariadb-server si falta,
# arranca un servidor MariaDB propio (datos en /var/tmp/welvavex-mariadb, puerto 3307 en localhost,
# --lower-case-table-names=1), crea de nuevo la base welvavex_rh y su usuario, y carga db/RH.sql.
# Correrlo dos veces no hace daño: la segunda vez encuentra el servidor ya arrancado.
set -euo pipefail
cd "$(dirname "$0")"
export PATH="$PATH:/usr/sbin:/usr/bin"
DIR=/var/tmp/welvavex-mariadb
SOCK="$DIR/mariadb.sock"

if ! command -v mariadbd >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
if [ ! -d "$DIR/mysql" ]; then
  mkdir -p "$DIR"
  mariadb-install-db --user=root --datadir="$DIR" >/dev/null
fi
if ! mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1; then
  setsid mariadbd --user=root --datadir="$DIR" --socket="$SOCK" --port=3307 --bind-address=localhost \
    --lower-case-table-names=1 --pid-file="$DIR/mariadb.pid" --log-error="$DIR/mariadb.err" \
    </dev/null >/dev/null 2>&1 &
  for _ in $(seq 60); do
    mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --socket="$SOCK" <<'SQL'
DROP DATABASE IF EXISTS welvavex_rh;
CREATE DATABASE welvavex_rh CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'welvavex'@'localhost' IDENTIFIED BY 'welvavex';
CREATE USER IF NOT EXISTS 'welvavex'@'%' IDENTIFIED BY 'welvavex';
GRANT ALL ON welvavex_rh.* TO 'welvavex'@'localhost';
GRANT ALL ON welvavex_rh.* TO 'welvavex'@'%';
SQL
mariadb --socket="$SOCK" welvavex_rh < RH.sql
echo "MariaDB lista: welvavex_rh en localhost:3307"
