#!/usr/bin/env bash
# Builds src/, stubs/, host/ and the tests, then runs the tests under Mono with xunit's console runner.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Game.Tests -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_IOMAP=all mono --debug "$runner" tests/Game.Tests/bin/Release/net48/Game.Tests.dll -noshadow "$@"
