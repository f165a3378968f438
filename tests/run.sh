#!/usr/bin/env bash
# Builds src/, stubs/, host/ and the tests, then runs the tests under Mono with xunit's console runner.
# Without PGHOST (no server named), it first starts the private PostgreSQL cluster of .ci/postgres.sh, on
# PGPORT when that is given; the cluster stops when this script exits.
set -euo pipefail
cd "$(dirname "$0")/.."
if [ -z "${PGHOST:-}" ]; then
	source .ci/postgres.sh || { echo "PostgreSQL did not start" >&2; exit 1; }
fi
dotnet build tests/Game.Tests -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_IOMAP=all mono --debug "$runner" tests/Game.Tests/bin/Release/net48/Game.Tests.dll -noshadow "$@"
