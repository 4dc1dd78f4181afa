-- Entry script: LuaMachine.Initialize runs it after the preload code, which sets API.
print("Lua machine started")
