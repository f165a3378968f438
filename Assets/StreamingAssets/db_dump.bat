#!/bin/sh
# Run by PostgreManager.CreateDump in this folder: dumps the content database's rows as INSERT statements
# into pg_db_temp.sql, for SQLiteManager.LoadPostgresDump. It reaches the server through the same PGHOST,
# PGPORT, PGUSER and PGPASSWORD setting as PostgreManager (PGDATABASE names another database). The sed
# keeps what SQLite reads: table names without the "public." schema and no psql or pg_catalog lines.
# pg_db_temp.sql appears only when pg_dump succeeds; otherwise CreateDump finds no file and throws.
pg_dump -h "${PGHOST:-127.0.0.1}" -p "${PGPORT:-5432}" -U "${PGUSER:-postgres}" --data-only --column-inserts \
	"${PGDATABASE:-StarStoryEn}" > pg_db_dump.tmp &&
	sed -i -e 's/^INSERT INTO public\./INSERT INTO /' -e '/^\\/d' -e '/^SELECT pg_catalog\./d' pg_db_dump.tmp &&
	mv pg_db_dump.tmp pg_db_temp.sql
rm -f pg_db_dump.tmp
