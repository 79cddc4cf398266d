#!/usr/bin/env bash
# Stand-in for SQL Server: Debian's MariaDB in its MSSQL mode, with database dbo and user feedback.
# Installs it when absent, starts it, and can run again harmlessly.
set -euo pipefail
if ! command -v mariadbd >/dev/null && [ ! -x /usr/sbin/mariadbd ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q mariadb-server
fi
service mariadb start
mariadb -uroot <<'SQL'
SET GLOBAL sql_mode = 'MSSQL';
CREATE DATABASE IF NOT EXISTS dbo;
CREATE USER IF NOT EXISTS 'feedback'@'localhost' IDENTIFIED BY 'feedback';
GRANT ALL PRIVILEGES ON dbo.* TO 'feedback'@'localhost';
SQL
