#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono. Installs nothing: it needs the .NET SDK,
# mono-complete, antlr4 and socat (see README.md).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GarvoNix.sln
LD_LIBRARY_PATH="$PWD/tests/bin/Debug/net48" dotnet test tests/GarvoNix.Tests.csproj --no-build "$@"
