# Sourced by .ci/run, and by tests/run.sh when PGHOST is unset: starts a private PostgreSQL cluster on
# 127.0.0.1 (initdb as user postgres when run as root), creates the content database under the name that
# the program sets (StarStoryEn), loads its schema and the shipped rows, and exports the PG* setting that
# PostgreManager, db_dump.bat and the tests read. The cluster stops, and its folder goes, when the sourcing
# shell exits. Sourced by hand, it gives a cluster for development.
pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
pgdir=$(mktemp -d)
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
[ "$(id -u)" = 0 ] && chown postgres "$pgdir"
export PGHOST=127.0.0.1 PGPORT="${PGPORT:-55432}" PGUSER=postgres PGPASSWORD=content
printf '%s\n' "$PGPASSWORD" > "$pgdir/pw" && chmod 644 "$pgdir/pw"
as_postgres "$pgbin/initdb" -D "$pgdir/data" -U postgres -E UTF8 --locale=C -A scram-sha-256 --pwfile="$pgdir/pw" >/dev/null &&
as_postgres "$pgbin/pg_ctl" -D "$pgdir/data" -l "$pgdir/log" -w -o "-c listen_addresses=127.0.0.1 -p $PGPORT -k $pgdir" start >/dev/null &&
trap 'as_postgres "$pgbin/pg_ctl" -D "$pgdir/data" -m fast stop >/dev/null; rm -rf "$pgdir"' EXIT &&
"$pgbin/createdb" StarStoryEn &&
cat Assets/StreamingAssets/ContentDatabase.sql Assets/StreamingAssets/data/*.sql | "$pgbin/psql" -q -v ON_ERROR_STOP=1 -d StarStoryEn >/dev/null
